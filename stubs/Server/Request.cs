// Stand-in (a small working replacement) of the web back ends the code talks to: a request's fields,
// read from the query and from a url-encoded or multipart/form-data body, as PHP's $_REQUEST and $_FILES.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace BackEnd
{
    public class UploadedFile
    {
        public string Field;
        public string FileName;
        public byte[] Bytes;
    }

    public class Request
    {
        public string Method;
        public string Path;                 // unescaped, without the query
        public string Host;                 // host[:port] the request was sent to
        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
        public readonly List<UploadedFile> Files = new List<UploadedFile>();
        public readonly Dictionary<string, string> Cookies = new Dictionary<string, string>();

        // A field's value, or "" when it was not sent.
        public string this[string name]
        {
            get { string v; return Fields.TryGetValue(name, out v) ? v : ""; }
        }

        public bool Has(string name) { return Fields.ContainsKey(name); }

        public static Request Read(HttpListenerRequest r)
        {
            var req = new Request();
            req.Method = r.HttpMethod;
            req.Path = Uri.UnescapeDataString(r.Url.AbsolutePath);
            req.Host = r.UserHostName ?? "127.0.0.1";
            foreach (Cookie c in r.Cookies) req.Cookies[c.Name] = c.Value;

            if (!string.IsNullOrEmpty(r.Url.Query)) ReadUrlEncoded(r.Url.Query.Substring(1), req.Fields);

            if (r.HasEntityBody)
            {
                byte[] body;
                using (var ms = new MemoryStream())
                {
                    r.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                string type = r.ContentType ?? "";
                if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                    ReadMultipart(body, Param(type, "boundary"), req);
                else
                    ReadUrlEncoded(Encoding.UTF8.GetString(body), req.Fields);
            }
            return req;
        }

        static void ReadUrlEncoded(string text, Dictionary<string, string> fields)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string val = eq < 0 ? "" : pair.Substring(eq + 1);
                // A field name is kept exactly as sent, and a later value with the same name
                // replaces the earlier one. PHP instead turns dots and spaces in a top-level name
                // into underscores, and it gathers names ending in [] into an array.
                fields[Unescape(key)] = Unescape(val);
            }
        }

        static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        // A parameter of a header value: boundary=..., name="...", filename*=utf-8''...
        static string Param(string header, string name)
        {
            foreach (string part in header.Split(';'))
            {
                string p = part.Trim();
                int eq = p.IndexOf('=');
                if (eq < 0 || !p.Substring(0, eq).Trim().Equals(name, StringComparison.OrdinalIgnoreCase)) continue;
                string v = p.Substring(eq + 1).Trim();
                if (v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"') v = v.Substring(1, v.Length - 2);
                if (name.EndsWith("*"))
                {
                    int q = v.IndexOf("''", StringComparison.Ordinal);
                    if (q >= 0) v = Uri.UnescapeDataString(v.Substring(q + 2));
                }
                return v;
            }
            return null;
        }

        static void ReadMultipart(byte[] body, string boundary, Request req)
        {
            if (string.IsNullOrEmpty(boundary)) return;
            byte[] delim = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(body, delim, 0);
            while (pos >= 0)
            {
                int start = pos + delim.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;   // closing delimiter
                start += 2;                                                                          // CRLF after the delimiter
                int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headEnd < 0) break;
                int next = IndexOf(body, delim, headEnd + 4);
                if (next < 0) break;
                int dataEnd = next - 2;                                                              // CRLF before the next delimiter

                string headers = Encoding.UTF8.GetString(body, start, headEnd - start);
                string name = null, fileName = null;
                foreach (string line in headers.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!line.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase)) continue;
                    name = Param(line, "name");
                    fileName = Param(line, "filename*") ?? Param(line, "filename");
                }
                byte[] data = new byte[Math.Max(0, dataEnd - (headEnd + 4))];
                Array.Copy(body, headEnd + 4, data, 0, data.Length);

                if (name != null)
                {
                    if (fileName != null) req.Files.Add(new UploadedFile { Field = name, FileName = fileName, Bytes = data });
                    else req.Fields[name] = Encoding.UTF8.GetString(data);
                }
                pos = next;
            }
        }

        static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            for (int i = from; i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }
    }
}
