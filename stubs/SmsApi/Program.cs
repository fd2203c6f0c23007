// Starts the SMS API stand-in (SmsApiServer.cs) at the given address until it is stopped.
using SmsApi;

string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/api/";
using SmsApiServer server = new SmsApiServer(Path.Combine(AppContext.BaseDirectory, "accounts.json"));
server.Start(prefix);
Console.WriteLine("SMS API stand-in: " + prefix);
Thread.Sleep(Timeout.Infinite);
