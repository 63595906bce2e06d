// Stand-in for the game's server: answers each request path and query that the data file names
// with the JSON body it gives, anything else with 404, and prints one line per request.
using System.Net;
using System.Text;
using System.Text.Json;

namespace GameServer;

public sealed class Server : IDisposable
{
    readonly HttpListener listener = new();
    readonly Dictionary<string, string> bodies = new();

    public Server(string prefix, string dataFile)
    {
        foreach (JsonProperty entry in JsonDocument.Parse(File.ReadAllText(dataFile)).RootElement.EnumerateObject())
            bodies[entry.Name] = entry.Value.GetRawText();
        listener.Prefixes.Add(prefix);
        listener.Start();
        _ = Serve();
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            string request = context.Request.Url!.PathAndQuery;
            bool known = bodies.TryGetValue(request, out string? body);
            context.Response.StatusCode = known ? 200 : 404;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body ?? ""));
            context.Response.Close();
            Console.WriteLine($"GET {request} -> {context.Response.StatusCode}");
        }
    }

    public void Dispose() => listener.Close();

    static void Main(string[] args)
    {
        using var server = new Server(args[0], args[1]);
        Console.WriteLine("Game server stand-in listening on " + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }
}
