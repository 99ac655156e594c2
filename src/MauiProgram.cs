/*
 * Builds the app and registers one key repository over keys.db3 in a KeyBalances folder under
 * local app data, creating the folder first.
 */
namespace kz.dalvovik.dalvovik;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();
		builder.UseMauiApp<App>();

		string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "KeyBalances");
		Directory.CreateDirectory(folder);
		builder.Services.AddSingleton(new ClientKeyRepository(Path.Combine(folder, "keys.db3")));

		return builder.Build();
	}
}
