// Stand-in (a small working replacement) of the web back ends the code talks to: the HTTP server on
// 127.0.0.1, routing by path only (the code's own hosts are ignored), stored files and uploads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BackEnd
{
    public class Reply
    {
        public int Status = 200;
        public string Type = "text/plain; charset=utf-8";
        public byte[] Body = new byte[0];
        public readonly List<string> SetCookies = new List<string>();
        public string Summary = "";

        public static Reply Text(string text, int status = 200)
        {
            return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(text), Summary = text };
        }

        public static Reply Xml(string xml)
        {
            return new Reply { Type = "text/xml; charset=utf-8", Body = Encoding.UTF8.GetBytes(xml), Summary = xml };
        }

        public static Reply Json(string json, int status = 200)
        {
            return new Reply { Status = status, Type = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(json), Summary = json };
        }
    }

    public class BackEndServer
    {
        HttpListener listener;
        Task loop;
        readonly object gate = new object();

        public int Port { get; private set; }
        public string DataDir { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
        public string FilesDir { get { return Path.Combine(DataDir, "files"); } }
        // When false, no line per request is printed.
        public bool Log { get; set; } = true;

        internal Store Store;
        internal Catalogue Catalogue;

        // Port 0 picks a free port (see Port).
        public void Start(int port, string dataDir)
        {
            DataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(DataDir);
            Directory.CreateDirectory(FilesDir);
            CopySample();
            Store = new Store(DataDir);
            Catalogue = new Catalogue(Path.Combine(DataDir, "catalogue.xml"));

            Port = port != 0 ? port : FreePort();
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            loop = Task.Run(Serve);
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Stop();
            listener.Close();
            try { loop.Wait(2000); } catch (AggregateException) { }
            listener = null;
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        // The sample catalogue and its files go into the data folder where it lacks them.
        void CopySample()
        {
            string sample = Path.Combine(AppContext.BaseDirectory, "data");
            if (!Directory.Exists(sample) || File.Exists(Path.Combine(DataDir, "catalogue.xml"))) return;
            foreach (string src in Directory.GetFiles(sample, "*", SearchOption.AllDirectories))
            {
                string dst = Path.Combine(DataDir, Path.GetRelativePath(sample, src));
                if (File.Exists(dst)) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(dst));
                File.Copy(src, dst);
            }
        }

        async Task Serve()
        {
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }   // stopped
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            Request req = null;
            Reply reply;
            try
            {
                req = Request.Read(ctx.Request);
                lock (gate) reply = Route(req);
            }
            catch (Exception e)
            {
                reply = Reply.Text("ERR_SERVER " + e.Message, 500);
            }

            if (Log)
            {
                string what = req == null ? "" : req.Has("prm") ? " prm=" + req["prm"] : req.Has("act") ? " act=" + req["act"] : "";
                string summary = reply.Summary.Replace("\r", " ").Replace("\n", " ");
                if (summary.Length > 80) summary = summary.Substring(0, 80) + "...";
                Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + what + " -> " + reply.Status + " " + summary);
            }

            try
            {
                var resp = ctx.Response;
                resp.StatusCode = reply.Status;
                resp.ContentType = reply.Type;
                foreach (string c in reply.SetCookies) resp.Headers.Add("Set-Cookie", c);
                resp.ContentLength64 = reply.Body.Length;
                resp.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                resp.Close();
            }
            catch (Exception) { }   // the client went away
        }

        Reply Route(Request req)
        {
            string path = req.Path;
            if (path == "/edit/op.php") return Endpoints.ProjectsOp(this, req);
            if (path == "/edit/send_email.php") return Endpoints.SendMail(this, req);
            if (path == "/api/op.php") return Endpoints.ConfigsOp(this, req);
            if (path == "/service/api.php") return Endpoints.ServiceApi(this, req);
            if (path.EndsWith("upload.php", StringComparison.Ordinal) && req.Method == "POST") return Upload(req);
            if (req.Method == "GET" || req.Method == "HEAD") return GetFile(req.Path);
            return Reply.Text("Not Found", 404);
        }

        // The file under files/ for a URL path, or null when the path leaves that folder.
        string FileFor(string urlPath)
        {
            string root = Path.GetFullPath(FilesDir) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(root, urlPath.TrimStart('/')));
            return full.StartsWith(root, StringComparison.Ordinal) ? full : null;
        }

        Reply GetFile(string urlPath)
        {
            string file = FileFor(urlPath);
            if (file == null || !File.Exists(file)) return Reply.Text("Not Found", 404);
            byte[] bytes = File.ReadAllBytes(file);
            return new Reply { Type = MimeType(file), Body = bytes, Summary = bytes.Length + " bytes" };
        }

        static string MimeType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".txt": return "text/plain; charset=utf-8";
                case ".xml": return "text/xml; charset=utf-8";
                case ".obj": return "text/plain; charset=utf-8";
                default: return "application/octet-stream";
            }
        }

        // …/upload.php: each posted file goes into the folder of that path (under files/), under its
        // own file name, and is then served at that folder's URL plus the name.
        Reply Upload(Request req)
        {
            if (req.Files.Count == 0) return Reply.Text("ERR_NO_FILE", 400);
            string folder = req.Path.Substring(0, req.Path.LastIndexOf('/') + 1);
            var stored = new List<string>();
            foreach (UploadedFile f in req.Files)
            {
                string name = Path.GetFileName(f.FileName.Replace('\\', '/'));
                if (name.Length == 0 || name == "." || name == "..") return Reply.Text("ERR_BAD_FILE_NAME", 400);
                string file = FileFor(folder + name);
                if (file == null) return Reply.Text("ERR_BAD_FILE_NAME", 400);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, f.Bytes);
                stored.Add(folder + name);
            }
            return Reply.Text("OK " + string.Join(" ", stored));
        }
    }
}
