// Replacement for the game's version server (not reachable here): serves over HTTP on 127.0.0.1
// the latest version, read from latest-version.txt beside it, at /versions/<file>.txt. The stand-in's
// WWW reaches it when UNITY_STANDIN_WWW_BASE is http://127.0.0.1:<port>.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class UpdateServer
{
    /// <summary>Starts serving on a free port of 127.0.0.1 and returns the base address.</summary>
    public static string Start()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string address = "http://127.0.0.1:" + port + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        Task.Run(() => Serve(listener));
        return address.TrimEnd('/');
    }

    static async Task Serve(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context = await listener.GetContextAsync();
            string path = context.Request.Url.AbsolutePath;
            bool known = path.StartsWith("/versions/") && path.EndsWith(".txt");
            string latest = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "latest-version.txt")).TrimEnd('\r', '\n');
            byte[] body = Encoding.UTF8.GetBytes(known ? latest : "Not found");
            context.Response.StatusCode = known ? 200 : 404;
            await context.Response.OutputStream.WriteAsync(body);
            context.Response.Close();
        }
    }
}
