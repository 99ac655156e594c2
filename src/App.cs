/*
 * Application root: it keeps the repository given by dependency injection in a static for pages,
 * shares one HTTP client based on BALANCE_SERVER_URL when set, and opens a shell window.
 */
namespace kz.dalvovik.dalvovik;

public class App : Application
{
	public static ClientKeyRepository ClientKeyRepo { get; private set; }

	public static HttpClient HttpClient { get; } = new HttpClient
	{
		BaseAddress = new Uri(Environment.GetEnvironmentVariable("BALANCE_SERVER_URL") ?? "https://keys-balance.example/")
	};

	public App(ClientKeyRepository repo)
	{
		ClientKeyRepo = repo;
	}

	protected override Window CreateWindow(IActivationState activationState) => new Window(new AppShell());
}
