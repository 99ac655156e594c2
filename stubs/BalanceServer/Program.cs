// Stand-in for the balance server: GET /m/get-balance?code=CODE answers CODE's balance as plain
// text, read from the data file ("CODE BALANCE" a line), or 404 with a message for an unknown code.
// Usage: BalanceServer PORT DATAFILE
using System.Net;
using System.Text;

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{args[0]}/");
listener.Start();
Console.WriteLine($"balance server on http://127.0.0.1:{args[0]}/ with {args[1]}");
while (true)
{
	HttpListenerContext context = listener.GetContext();
	string code = context.Request.QueryString["code"];
	string balance = context.Request.Url.AbsolutePath != "/m/get-balance" ? null : File.ReadLines(args[1])
		.Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		.FirstOrDefault(fields => fields.Length == 2 && fields[0] == code)?[1];
	byte[] body = Encoding.UTF8.GetBytes(balance ?? $"Ключ {code} не найден");
	context.Response.StatusCode = balance == null ? 404 : 200;
	context.Response.ContentType = "text/plain; charset=utf-8";
	context.Response.OutputStream.Write(body);
	context.Response.Close();
}
