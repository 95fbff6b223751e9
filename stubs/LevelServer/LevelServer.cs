// Stand-in for the game's level server, which cannot be had: a small HTTP program on 127.0.0.1 that
// the game reaches through the http_proxy setting. It answers the Func values the scripts post, in
// the forms their parsers read, and holds only what is uploaded to it while it runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class LevelServer
{
    class Level
    {
        public int Id, Size, Budget, Version, Plays;
        public string Name, Desc, Xml, Hash, PublishedBy;
        public readonly List<int> Ratings = new List<int>();
        public double Rating { get { return Ratings.Count == 0 ? 0 : Math.Round(Ratings.Average(), 1); } }
    }

    /// <summary>The hosts the game's scripts post to.</summary>
    static readonly string[] hosts = { "levelserver.example", "levels.example" };
    const int PageSize = 10;

    readonly List<Level> levels = new List<Level>();
    readonly TcpListener listener;
    /// <summary>The game version whose uploads are taken; GetVersion reports it.</summary>
    public readonly int Version;

    public LevelServer(int port, int version)
    {
        Version = version;
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public static int Main(string[] args)
    {
        int port = 8086, version = 3;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            if (args[i] == "--version") version = int.Parse(args[i + 1]);
        }
        var server = new LevelServer(port, version);
        server.Start();
        Console.WriteLine("Level server on 127.0.0.1:" + server.Port + " (version " + version + ")");
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    public void Start()
    {
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                    using (TcpClient client = listener.AcceptTcpClient())
                        try { Serve(client.GetStream()); }
                        catch (IOException) { }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Stop(); }

    void Serve(Stream stream)
    {
        string requestLine = ReadLine(stream);
        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        for (string line = ReadLine(stream); !string.IsNullOrEmpty(line); line = ReadLine(stream))
            headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
        string length;
        byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
        for (int read = 0; read < body.Length;) read += stream.Read(body, read, body.Length - read);

        string[] parts = (requestLine ?? "").Split(' ');
        string host;
        headers.TryGetValue("Host", out host);
        Uri target;
        if (parts.Length > 1 && Uri.TryCreate(parts[1], UriKind.Absolute, out target)) host = target.Host;
        string status = "200 OK", answer;
        if (parts[0] != "POST" || !hosts.Contains((host ?? "").Split(':')[0])) { status = "502 Bad Gateway"; answer = ""; }
        else
        {
            var form = Encoding.UTF8.GetString(body).Split('&').Where(p => p.Length > 0).Select(p => p.Split('='))
                .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
            lock (levels) answer = Answer(form);
        }
        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
            + bytes.Length + "\r\nConnection: close\r\n\r\n");
        stream.Write(head, 0, head.Length);
        stream.Write(bytes, 0, bytes.Length);
    }

    static string ReadLine(Stream stream)
    {
        var sb = new StringBuilder();
        for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte()) if (b != '\r') sb.Append((char)b);
        return sb.ToString();
    }

    string Answer(Dictionary<string, string> form)
    {
        Func<string, string> field = name => form.ContainsKey(name) ? form[name] : "";
        Level level = levels.FirstOrDefault(l => l.Id.ToString() == field("ID"));
        switch (field("Func"))
        {
            case "GetVersion":
                return Version.ToString();
            case "GetLevelList":
                IEnumerable<Level> list = levels;
                if (field("FuncA") == "GetNewest") list = levels.AsEnumerable().Reverse();
                if (field("FuncA") == "GetTopRated") list = levels.OrderByDescending(l => l.Rating).ThenByDescending(l => l.Ratings.Count);
                if (field("FuncA") == "GetMostPlayed") list = levels.OrderByDescending(l => l.Plays);
                return Page(list, field("Page"));
            case "SearchLevel":
                return Page(levels.Where(l => l.Name.IndexOf(field("Search"), StringComparison.OrdinalIgnoreCase) >= 0), field("Page"));
            case "GetLevelInfo":
                if (level == null) return "";
                return string.Join("|", level.Id, level.Name, level.Desc, level.Plays, level.Rating.ToString(CultureInfo.InvariantCulture),
                    level.Ratings.Count, level.Size, level.Budget, level.Version);
            case "GetLevelData":
                if (level == null) return "";
                level.Plays++;
                return level.Xml;
            case "UploadLevel":
                if (field("Version") != Version.ToString()) return "Incorrect version";
                if (levels.Any(l => l.Hash == field("Hash"))) return "Level already exists";
                var uploaded = new Level
                {
                    Id = levels.Count + 1, Name = field("Name"), Desc = field("Desc"), Xml = field("XML"), Hash = field("Hash"),
                    PublishedBy = field("PublishedBy"), Version = Version,
                    Size = int.Parse(field("Size"), CultureInfo.InvariantCulture), Budget = int.Parse(field("Budget"), CultureInfo.InvariantCulture)
                };
                levels.Add(uploaded);
                return uploaded.Id.ToString();
            case "RateLevel":
                int rate;
                if (level == null || !int.TryParse(field("Rate"), out rate) || rate < 1 || rate > 5) return "Not rated";
                level.Ratings.Add(rate);
                return "Rated";
        }
        return "Unknown function";
    }

    /// <summary>"L|name|desc|id" for each level of the 1-based page, 10 a page.</summary>
    static string Page(IEnumerable<Level> list, string page)
    {
        int number;
        if (!int.TryParse(page, out number) || number < 1) number = 1;
        return string.Concat(list.Skip((number - 1) * PageSize).Take(PageSize).Select(l => "L|" + l.Name + "|" + l.Desc + "|" + l.Id + "|")).TrimEnd('|');
    }
}
