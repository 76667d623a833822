// Stand-in for the game's server, which can't be had here: an HTTP listener on a free loopback
// port. action=saveprogress keeps data for userid and answers OK; action=loadprogress answers what
// was kept for userid, or NO; a post with no action is the ad config request, answered with AdConfig.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public sealed class GameServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly ConcurrentDictionary<string, string> progress = new ConcurrentDictionary<string, string>();

    public string Url { get; }
    public string AdConfig { get; set; }

    public GameServer(string adConfig)
    {
        AdConfig = adConfig;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            var form = HttpUtility.ParseQueryString(body);
            string answer = AdConfig ?? "";
            if (form["action"] == "saveprogress")
            {
                progress[form["userid"] ?? ""] = form["data"] ?? "";
                answer = "OK";
            }
            else if (form["action"] == "loadprogress")
            {
                answer = progress.TryGetValue(form["userid"] ?? "", out string data) ? data : "NO";
            }
            Console.WriteLine("Game server: " + (form["action"] ?? "ad config") + " answered \"" + answer + "\"");
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    public void Dispose() => listener.Close();
}
