/*
 * Shell whose only item is the main page.
 */
namespace kz.dalvovik.dalvovik;

public class AppShell : Shell
{
	public AppShell()
	{
		Items.Add(new MainPage());
	}
}
