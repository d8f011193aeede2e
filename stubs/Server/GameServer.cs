// Stand-in for the game's server (not the real one): a small HTTP server on loopback. It packs each stage prefab
// (stage{id}.prefab) in its folder past the built-in ones (1005, ResManager's MaxBuiltInLevelID) as the bundle
// Stage{id}.bundle: a JSON object mapping the asset name Stage{id} to the prefab. POST /getconf answers the config
// in the shape WebApi reads, listing those bundles with the md5 of their packed bytes; GET serves them. It reports
// each request it serves.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace UnityStub
{
    public class GameServer
    {
        /// <summary>The folder of the stage prefabs, named stage{id}.prefab.</summary>
        public readonly string StagesPath;
        const int LastBuiltInStage = 1005;
        /// <summary>The port it listens on; 0 until Start picks a free one when none was given.</summary>
        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }
        /// <summary>null: no upgrade asked; 0 or 1: version type 1 with that forced value.</summary>
        public int? UpgradeForced;
        /// <summary>The answer's rt (0 ok, 9 busy, other values as the server may send).</summary>
        public int Rt = 0;
        public int CVersion = 1;
        public int DownloadStageCount = 3;
        public int MinStageReserve = 3;

        HttpListener listener;

        public GameServer(string stagesPath, int port = 0, int? upgradeForced = null)
        {
            StagesPath = Path.GetFullPath(stagesPath);
            Port = port;
            UpgradeForced = upgradeForced;
        }

        /// <summary>Listens on 127.0.0.1 at Port (a free one if 0; a later Start uses the same port again).</summary>
        public void Start()
        {
            if (Port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var l = new HttpListener();
            l.Prefixes.Add(Url + "/");
            l.Start();
            listener = l;
            new Thread(() => Serve(l)) { IsBackground = true, Name = "GameServer" }.Start();
        }

        /// <summary>Stops listening: requests are then refused.</summary>
        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        void Serve(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception e)
                {
                    Engine.Report("server", ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " failed: " + e.Message);
                    ctx.Response.Abort();
                }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var method = ctx.Request.HttpMethod;
            var path = ctx.Request.Url.AbsolutePath;
            if (method == "POST" && path == "/getconf")
            {
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                var stages = Stages();
                Engine.Report("server", "POST /getconf " + body + " -> rt " + Rt + ", cversion " + CVersion + ", stages "
                    + (stages.Length == 0 ? "none" : string.Join(" ", stages.Select(s => s.id)))
                    + (UpgradeForced == null ? "" : ", upgrade forced " + UpgradeForced));
                Send(ctx, 200, "application/json", Encoding.UTF8.GetBytes(Config(stages)));
                return;
            }
            var stage = method == "GET" ? Stages().FirstOrDefault(s => "/bundles/" + s.file == path) : null;
            if (stage != null)
            {
                Engine.Report("server", "GET " + path + " -> " + stage.bytes.Length + " bytes");
                Send(ctx, 200, "application/octet-stream", stage.bytes);
                return;
            }
            Engine.Report("server", method + " " + path + " -> 404");
            Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
        }

        static void Send(HttpListenerContext ctx, int status, string type, byte[] bytes)
        {
            var r = ctx.Response;
            r.StatusCode = status;
            r.ContentType = type;
            r.ContentLength64 = bytes.Length;
            r.OutputStream.Write(bytes, 0, bytes.Length);
            r.Close();
        }

        class Stage { public int id; public string file, md5; public byte[] bytes; }

        /// <summary>The stages now in the folder past the built-in ones, by id, each packed with its md5 (lower-case hex).</summary>
        Stage[] Stages()
        {
            if (!Directory.Exists(StagesPath)) return new Stage[0];
            return Directory.GetFiles(StagesPath)
                .Select(f => new { f, m = Regex.Match(Path.GetFileName(f), @"^stage(\d+)\.prefab$", RegexOptions.IgnoreCase) })
                .Where(x => x.m.Success && int.Parse(x.m.Groups[1].Value) > LastBuiltInStage)
                .Select(x =>
                {
                    int id = int.Parse(x.m.Groups[1].Value);
                    var bytes = Encoding.UTF8.GetBytes("{\"Stage" + id + "\":\n" + File.ReadAllText(x.f) + "}\n");
                    return new Stage { id = id, file = "Stage" + id + ".bundle", bytes = bytes, md5 = Convert.ToHexStringLower(MD5.HashData(bytes)) };
                })
                .OrderBy(s => s.id)
                .ToArray();
        }

        string Config(Stage[] stages)
        {
            return JsonSerializer.Serialize(new
            {
                rt = Rt,
                cversion = CVersion,
                conf = new
                {
                    cversion = CVersion,
                    general = new { download_stage_count = DownloadStageCount, min_stage_reserve = MinStageReserve },
                    version = new
                    {
                        type = UpgradeForced == null ? 0 : 1,
                        forced = UpgradeForced ?? 0,
                        url = UpgradeForced == null ? "" : Url + "/download"
                    },
                    stages = new
                    {
                        main = stages.Select(s => new
                        {
                            id = s.id,
                            resources = new[] { new { url = Url + "/bundles/" + s.file, compressed = 0, md5 = s.md5 } }
                        }).ToArray()
                    }
                }
            });
        }
    }
}
