/*
 * Runs the app headless against a balance server process and checks the printed screens and
 * alerts, the saved keys and the push topics. A static constructor starts the server once on a
 * free port with codes 1001 and 1002. Each test then calls Start for fresh storage, drives the
 * host with tap and type commands, and reads the last screen through Screen. A further test checks
 * the balance font size.
 */
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using kz.dalvovik.dalvovik;
using kz.dalvovik.dalvovik.Converters;
using kz.dalvovik.dalvovik.Models;
using Plugin.Firebase.CloudMessaging;
using Xunit;

public class MainPageTests
{
	static MainPageTests()
	{
		// Binding port 0 lets the system choose a free port, which is then released for the server
		// to take.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string data = Path.GetTempFileName();
		File.WriteAllText(data, "1001 2500\n1002 137\n");
		var server = Process.Start(new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "BalanceServer.dll"), port.ToString(), data])
		{
			RedirectStandardOutput = true
		});
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => server.Kill();
		// The server prints one line once it is listening; reading that line keeps tests from
		// calling it too early.
		server.StandardOutput.ReadLine();
		// Set before App is first used, since App.HttpClient reads the variable once, when it is
		// built.
		Environment.SetEnvironmentVariable("BALANCE_SERVER_URL", $"http://127.0.0.1:{port}/");
	}

	// Starts the app on new storage, saves the keys, and starts it again over them, answering alerts with answers.
	static (ConsoleHost, StringWriter) Start(string answers, params string[] codes)
	{
		// On Unix, LocalApplicationData follows XDG_DATA_HOME, so each test gets its own empty key
		// database.
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
		// This first start sets App.ClientKeyRepo over the new storage so the keys can be saved.
		// The second start then shows them.
		new ConsoleHost(TextReader.Null, TextWriter.Null).Start();
		foreach (string code in codes)
			App.ClientKeyRepo.Add(new ClientKey { AccountCode = code });
		var output = new StringWriter();
		var host = new ConsoleHost(new StringReader(answers), output);
		host.Start();
		return (host, output);
	}

	/// <summary>
	/// Text from the last page header on, which is the screen left by the latest command.
	/// </summary>
	static string Screen(StringWriter output) => output.ToString()[output.ToString().LastIndexOf("--- ")..];

	static string[] Saved() => App.ClientKeyRepo.List().Select(key => key.AccountCode).ToArray();

	[Fact]
	public void ShowsSavedKeysWithBalancesAndReportsRefusedOnes()
	{
		// 9999 is not in the server data, so its refusal raises an alert answered OK. 2500 has
		// four characters, giving size 200 / 4 = 50.
		var (_, output) = Start("OK\n", "1001", "9999", "1002");
		Assert.Contains("== Ошибка: Ключ 9999 не найден\nbuttons: OK\n", output.ToString());
		Assert.Equal("--- MainPage\n1001 (size 40)\n1: delete48.svg\n2500 (size 50)\n2: >\n", Screen(output));
	}

	[Fact]
	public void MovesBetweenSlides()
	{
		var (host, output) = Start("", "1001", "1002");
		host.Run("tap 2");
		// 137 has three characters: 200 / 3 ≈ 66.7, capped at 60.
		Assert.Equal("--- MainPage\n1002 (size 40)\n1: delete48.svg\n137 (size 60)\n2: <\n3: >\n", Screen(output));
		host.Run("tap 3");
		// Past the last key comes a slide with only the add button.
		Assert.Equal("--- MainPage\n1: plus80.svg\n2: <\n", Screen(output));
		host.Run("tap 2");
		host.Run("tap 2");
		Assert.StartsWith("--- MainPage\n1001", Screen(output));
	}

	[Fact]
	public void DeletesAKeyOnlyWhenConfirmed()
	{
		// The first delete alert is answered Нет, the second Да.
		var (host, output) = Start("Нет\nДа\n", "1001", "1002");
		// Topics are added by hand so the unsubscribing on delete can be seen.
		CrossFirebaseCloudMessaging.Current.Topics.UnionWith(["low_balance_1001", "upload_balance_1001"]);
		host.Run("tap 1");
		Assert.Equal(["1001", "1002"], Saved());
		host.Run("tap 1");
		Assert.Equal(["1002"], Saved());
		Assert.DoesNotContain("low_balance_1001", CrossFirebaseCloudMessaging.Current.Topics);
		Assert.DoesNotContain("upload_balance_1001", CrossFirebaseCloudMessaging.Current.Topics);
		Assert.Equal("--- MainPage\n1002 (size 40)\n1: delete48.svg\n137 (size 60)\n2: >\n", Screen(output));
	}

	[Fact]
	public void AddsAKeyAndRefusesAnEmptyCode()
	{
		var (host, output) = Start("OK\n");
		// The first tap opens the add page; the second presses add with an empty code.
		host.Run("tap 1");
		host.Run("tap 1");
		Assert.Contains("== Ошибка: Введите код ключа\n", output.ToString());
		Assert.Empty(Saved());
		host.Run("type 1002");
		host.Run("tap 1");
		Assert.Equal(["1002"], Saved());
		Assert.Contains("low_balance_1002", CrossFirebaseCloudMessaging.Current.Topics);
		Assert.Contains("upload_balance_1002", CrossFirebaseCloudMessaging.Current.Topics);
		Assert.Equal("--- MainPage\n1002 (size 40)\n1: delete48.svg\n137 (size 60)\n2: >\n", Screen(output));
	}
}

public class BalanceFontSizeConverterTests
{
	[Fact]
	public void ShrinksAsTheBalanceGrowsToFitTheCircle()
	{
		var converter = new BalanceFontSizeConverter();
		double Size(int balance) => (double)converter.Convert(balance, typeof(double), null, CultureInfo.InvariantCulture);
		Assert.Equal(60, Size(7));
		Assert.Equal(40, Size(12345));
		Assert.True(Size(1234567) < Size(123456));
		// 200 / 7 ≈ 28.57, and 28.57 × 0.6 × 7 digits gives 120, the width the number may take.
		Assert.True(Size(1234567) * 0.6 * 7 <= 120);
	}
}
