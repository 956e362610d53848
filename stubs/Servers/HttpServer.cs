// A plain stand-in of the game's servers: the HTTP side, a small HTTP/1.1 server on a TcpListener.
// The game reaches every host through http_proxy=http://127.0.0.1:8091, so a request line may carry an
// absolute URI ("GET http://updates.example:8091/happyhideseek/Android/MD5.txt HTTP/1.1"); it is served
// by its path, whatever the host. Paths:
//   /<app>/<platform>/MD5.txt        update/MD5.txt (HotFix)
//   /<app>/<platform>/Res/<file>     update/Res/<file>, GET or HEAD, with Range (HttpDownLoad)
//   /cgi-bin/cgi_svrtime             the machine's local time, "yyyy-MM-dd HH:mm:ss" (CheckTimeFromNet)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
    public class HttpServer
    {
        readonly TcpListener m_Listener;
        readonly string m_UpdateDir;

        public HttpServer(IPAddress address, int port, string updateDir)
        {
            m_Listener = new TcpListener(address, port);
            m_UpdateDir = updateDir;
        }

        public void Start()
        {
            m_Listener.Start();
            Thread accept = new Thread(AcceptLoop);
            accept.IsBackground = true;
            accept.Start();
        }

        public void Stop()
        {
            m_Listener.Stop();
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                Thread t = new Thread(() => Serve(client));
                t.IsBackground = true;
                t.Start();
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 60000;
                    NetworkStream stream = client.GetStream();
                    while (HandleRequest(stream))
                    {
                    }
                }
                catch (IOException)
                {
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        class Response
        {
            public int Status = 200;
            public string ContentType = "application/octet-stream";
            public byte[] Body = new byte[0];
            public Dictionary<string, string> Headers = new Dictionary<string, string>();
        }

        /// <summary>Reads one request and answers it; false when the connection is to be closed.</summary>
        bool HandleRequest(Stream stream)
        {
            string requestLine = ReadLine(stream);
            if (requestLine == null)
            {
                return false;
            }
            if (requestLine.Length == 0)
            {
                return true;
            }
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string line;
            while ((line = ReadLine(stream)) != null && line.Length > 0)
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            if (line == null)
            {
                return false;
            }

            string[] parts = requestLine.Split(' ');
            if (parts.Length != 3)
            {
                Write(stream, Text(400, "bad request\n"), false, false);
                return false;
            }
            string method = parts[0];
            string version = parts[2];

            // A body is not used by any path; it is read and dropped.
            string value;
            long bodyLength;
            // Only a request body framed by Content-Length is read past here; HTTP/1.1 also lets a
            // body arrive with Transfer-Encoding: chunked, which this stub does not read.
            if (headers.TryGetValue("Content-Length", out value) && long.TryParse(value, out bodyLength))
            {
                Skip(stream, bodyLength);
            }

            string connection = (headers.TryGetValue("Connection", out value) ? value : "") + "," +
                                (headers.TryGetValue("Proxy-Connection", out value) ? value : "");
            bool keepAlive = version == "HTTP/1.1"
                ? connection.IndexOf("close", StringComparison.OrdinalIgnoreCase) < 0
                : connection.IndexOf("keep-alive", StringComparison.OrdinalIgnoreCase) >= 0;

            string path = PathOf(parts[1]);
            Response response = path == null ? Text(400, "bad request\n") : Route(method, path, headers);
            Write(stream, response, method == "HEAD", keepAlive);
            Console.WriteLine("HTTP {0} {1} -> {2} ({3} bytes)", method, parts[1], response.Status, response.Body.Length);
            return keepAlive;
        }

        Response Route(string method, string path, Dictionary<string, string> headers)
        {
            if (method != "GET" && method != "HEAD")
            {
                Response r = Text(405, "method not allowed\n");
                r.Headers["Allow"] = "GET, HEAD";
                return r;
            }
            if (path == "/cgi-bin/cgi_svrtime")
            {
                return Text(200, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
            }
            string[] seg = path.Substring(1).Split('/');
            if (seg.Length == 3 && seg[0].Length > 0 && seg[1].Length > 0 && seg[2] == "MD5.txt")
            {
                return File(Path.Combine(m_UpdateDir, "MD5.txt"), "text/plain", null);
            }
            if (seg.Length == 4 && seg[0].Length > 0 && seg[1].Length > 0 && seg[2] == "Res" &&
                seg[3].Length > 0 && seg[3] != "." && seg[3] != ".." && seg[3].IndexOf('\\') < 0)
            {
                string range;
                headers.TryGetValue("Range", out range);
                return File(Path.Combine(m_UpdateDir, "Res", seg[3]), "application/octet-stream", range);
            }
            return Text(404, "not found\n");
        }

        /// <summary>A file, whole (200) or the part named by a one-part "bytes=" Range (206, else 416).</summary>
        static Response File(string file, string contentType, string range)
        {
            if (!System.IO.File.Exists(file))
            {
                return Text(404, "not found\n");
            }
            byte[] data = System.IO.File.ReadAllBytes(file);
            Response r = new Response { ContentType = contentType, Body = data };
            r.Headers["Accept-Ranges"] = "bytes";
            if (string.IsNullOrEmpty(range) || !range.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase) || range.IndexOf(',') >= 0)
            {
                return r;
            }
            long from, to;
            // Any spec that ParseRange rejects gets 416 here: a malformed one (no dash, a part
            // that is not a number, or an end before its start) as well as one that starts at or
            // past the length. HTTP instead has a server ignore a malformed Range and send the
            // whole file with 200, and keeps 416 for a well-formed range that cannot be satisfied.
            if (!ParseRange(range.Substring(6), data.LongLength, out from, out to))
            {
                r = Text(416, "range not satisfiable\n");
                r.Headers["Content-Range"] = "bytes */" + data.LongLength;
                return r;
            }
            r.Status = 206;
            r.Body = new byte[to - from + 1];
            Array.Copy(data, from, r.Body, 0, r.Body.LongLength);
            r.Headers["Content-Range"] = string.Format("bytes {0}-{1}/{2}", from, to, data.LongLength);
            return r;
        }

        /// <summary>"a-b", "a-" or "-n" against a length; false when it does not fit.</summary>
        static bool ParseRange(string spec, long length, out long from, out long to)
        {
            from = 0;
            to = length - 1;
            int dash = spec.IndexOf('-');
            if (dash < 0)
            {
                return false;
            }
            string a = spec.Substring(0, dash).Trim();
            string b = spec.Substring(dash + 1).Trim();
            long n;
            if (a.Length == 0)
            {
                if (!long.TryParse(b, out n) || n <= 0)
                {
                    return false;
                }
                from = Math.Max(0, length - n);
            }
            else
            {
                if (!long.TryParse(a, out from) || from < 0)
                {
                    return false;
                }
                if (b.Length > 0)
                {
                    if (!long.TryParse(b, out n) || n < from)
                    {
                        return false;
                    }
                    to = Math.Min(n, length - 1);
                }
            }
            return from < length;
        }

        static Response Text(int status, string text)
        {
            return new Response { Status = status, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };
        }

        /// <summary>The path of an absolute URI (proxy style) or of an origin-form target, unescaped.</summary>
        static string PathOf(string target)
        {
            string path;
            if (target.StartsWith("/", StringComparison.Ordinal))
            {
                int q = target.IndexOfAny(new char[] { '?', '#' });
                path = q < 0 ? target : target.Substring(0, q);
            }
            else
            {
                Uri uri;
                if (!Uri.TryCreate(target, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                {
                    return null;
                }
                path = uri.AbsolutePath;
            }
            return Uri.UnescapeDataString(path);
        }

        static void Write(Stream stream, Response r, bool head, bool keepAlive)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("HTTP/1.1 ").Append(r.Status).Append(' ').Append(Reason(r.Status)).Append("\r\n");
            sb.Append("Content-Type: ").Append(r.ContentType).Append("\r\n");
            sb.Append("Content-Length: ").Append(r.Body.LongLength).Append("\r\n");
            foreach (KeyValuePair<string, string> h in r.Headers)
            {
                sb.Append(h.Key).Append(": ").Append(h.Value).Append("\r\n");
            }
            sb.Append("Connection: ").Append(keepAlive ? "keep-alive" : "close").Append("\r\n\r\n");
            byte[] headerBytes = Encoding.ASCII.GetBytes(sb.ToString());
            stream.Write(headerBytes, 0, headerBytes.Length);
            if (!head)
            {
                stream.Write(r.Body, 0, r.Body.Length);
            }
            stream.Flush();
        }

        static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 206: return "Partial Content";
                case 400: return "Bad Request";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                case 416: return "Range Not Satisfiable";
                default: return "Error";
            }
        }

        /// <summary>One header line without its CRLF; null at the end of the stream.</summary>
        static string ReadLine(Stream stream)
        {
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return null;
                }
                if (b == '\n')
                {
                    break;
                }
                if (b != '\r')
                {
                    sb.Append((char)b);
                }
                if (sb.Length > 16384)
                {
                    return null;
                }
            }
            return sb.ToString();
        }

        static void Skip(Stream stream, long count)
        {
            byte[] buffer = new byte[4096];
            while (count > 0)
            {
                int n = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
                if (n <= 0)
                {
                    return;
                }
                count -= n;
            }
        }
    }
}
