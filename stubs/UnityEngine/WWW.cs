// Stand-in for the Unity engine: WWW and WWWForm (files read from disk; http(s) over the network).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();

        readonly string address;
        byte[] data;
        string err;
        volatile bool done;
        Task fetch;
        AssetBundle bundle;

        public WWW(string url) : this(url, (HttpContent)null) { }

        public WWW(string url, WWWForm form) : this(url, form.ToContent()) { }

        WWW(string url, HttpContent post)
        {
            address = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                fetch = Task.Run(() => Fetch(Redirect(url), post));
            else
                ReadFile(url);
        }

        // A request finishes by the first time the code asks (within 30 s), so runs repeat exactly.
        public override bool keepWaiting { get { return !isDone; } }
        /// <summary>
        /// Unlike Unity, where isDone only reports state, this stub blocks for up to 30 seconds on
        /// a pending request before answering.
        /// </summary>
        public bool isDone { get { if (!done && fetch != null) fetch.Wait(TimeSpan.FromSeconds(30)); return done; } }
        /// <summary>
        /// Progress jumps straight from 0 to 1 in this stub, while Unity reports partial progress
        /// during a download.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? err : null; } }

        // UTF-8; a leading BOM is skipped so XML parsers accept the text.
        public string text
        {
            get
            {
                if (!done || data == null) return "";
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        // A new texture on each access, as Unity does.
        public Texture2D texture
        {
            get { return Texture2D.BlankFromImageBytes(done ? data : null); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!done || err != null) return null;
                if (bundle == null) bundle = new AssetBundle(Path.GetFileName(StripQuery(address)), data);
                return bundle;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (!done || data == null) return;
            Texture2D img = Texture2D.BlankFromImageBytes(data);
            // Only the size is matched here; unlike Unity, no pixels are copied into tex.
            if (tex.width != img.width || tex.height != img.height) tex.Resize(img.width, img.height);
        }

        static string StripQuery(string url)
        {
            int q = url.IndexOf('?');
            return q < 0 ? url : url.Substring(0, q);
        }

        // WWW_SERVER replaces scheme, host and port; path and query are kept.
        static string Redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable("WWW_SERVER");
            if (string.IsNullOrEmpty(server)) return url;
            int start = url.IndexOf("://", StringComparison.Ordinal) + 3;
            int rest = url.IndexOfAny(new[] { '/', '?', '#' }, start);
            return server.TrimEnd('/') + (rest < 0 ? "/" : url.Substring(rest));
        }

        void ReadFile(string url)
        {
            string path = StripQuery(url);
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = path.Substring(7);
            try { data = File.ReadAllBytes(path); }
            catch (Exception) { err = "Couldn't open file " + path; }
            done = true;
        }

        async Task Fetch(string url, HttpContent post)
        {
            try
            {
                using (HttpResponseMessage resp = post == null ? await client.GetAsync(url) : await client.PostAsync(url, post))
                {
                    data = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                err = "Cannot connect to destination host (" + e.Message + ")";
            }
            done = true;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<(string field, byte[] bytes, string file, string mime)> files = new List<(string, byte[], string, string)>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            files.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        // multipart/form-data when there is binary data, else application/x-www-form-urlencoded.
        internal HttpContent ToContent()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            var multi = new MultipartFormDataContent();
            foreach (var f in fields) multi.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
            foreach (var f in files)
            {
                var part = new ByteArrayContent(f.bytes);
                part.Headers.ContentType = MediaTypeHeaderValue.Parse(f.mime);
                multi.Add(part, f.field, f.file);
            }
            return multi;
        }
    }
}
namespace UnityEngine.Networking
{
    // DatabaseManager names this namespace and uses none of its types; a namespace exists only with a type in it.
    internal static class NetworkingNamespace { }
}
