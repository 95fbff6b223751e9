using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Xml.Linq;

/// <summary>
/// The level server stand-in on a free loopback port, with http_proxy pointing the game's requests
/// at it; or, unstarted, a closed port that no request reaches.
/// </summary>
public sealed class Server : IDisposable
{
    readonly LevelServer server;
    public readonly string Proxy;

    public Server(int version = 3, bool reachable = true)
    {
        server = new LevelServer(0, version);
        server.Start();
        Proxy = "http://127.0.0.1:" + server.Port;
        if (!reachable) server.Stop();
        Environment.SetEnvironmentVariable("http_proxy", Proxy);
    }

    public static Server Unreachable() { return new Server(reachable: false); }

    /// <summary>Posts the fields as the game does, e.g. "Func=GetLevelInfo", "ID=1".</summary>
    public string Post(params string[] fields)
    {
        using (var client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(Proxy) }))
        {
            var form = new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Substring(0, f.IndexOf('=')), f.Substring(f.IndexOf('=') + 1))));
            return client.PostAsync("http://levelserver.example/db.php", form).Result.Content.ReadAsStringAsync().Result;
        }
    }

    /// <summary>Uploads a level as the game's publishing does; returns the server's answer.</summary>
    public string Upload(string name, string xml, int version = 3)
    {
        return Post("Func=UploadLevel", "Version=" + version, "ID=notset", "Name=" + name, "Desc=About " + name, "Size=5", "Budget=300",
            "PublishedBy=test", "XML=" + xml, "Hash=" + Gamefile.GenerateHashCode(XDocument.Parse(xml)));
    }

    public void Dispose()
    {
        server.Stop();
        Environment.SetEnvironmentVariable("http_proxy", null);
    }
}
