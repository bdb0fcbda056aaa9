/*
 * Runs a small HTTP server on a free loopback port for the web-call tests. A background thread
 * takes one request at a time and records its path, query and body. It answers with the body
 * registered through Reply for that exact path and query, else for the path alone, else with 404.
 * Dispose closes the listener, which ends the serving thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Mapomat.Tests
{
    /// <summary>
    /// Serves fixture replies on 127.0.0.1 by path (and query, where one is given), counting the requests.
    /// </summary>
    public sealed class LocalHttpServer : IDisposable
    {
        private readonly HttpListener _Listener = new HttpListener();
        /// <summary>
        /// Keys compare without case, so a registered path matches a request whatever its letter
        /// case.
        /// </summary>
        private readonly Dictionary<string, string> _Replies = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<string> Requests { get; } = new List<string>();
        public List<string> Bodies { get; } = new List<string>();
        public string BaseUrl { get; }
        /// <summary>The one method answered, where set; any other gets 404.</summary>
        public string OnlyMethod { get; set; }

        public LocalHttpServer()
        {
            // Binding to port 0 lets the OS pick a free port; the probe is stopped so HttpListener
            // can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _Listener.Prefixes.Add(BaseUrl);
            _Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public LocalHttpServer Reply(string pathAndQuery, string body)
        {
            _Replies[pathAndQuery] = body;
            return this;
        }

        public static string Fixture(string name)
        {
            return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Fixtures", name));
        }

        private void Serve()
        {
            while (_Listener.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose has closed the listener; returning then ends the
                // thread.
                try { ctx = _Listener.GetContext(); }
                catch (Exception) { return; }
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                string key = ctx.Request.Url.PathAndQuery;
                // Locked because the test thread reads these lists while this thread appends to
                // them.
                lock (Requests) { Requests.Add(key); Bodies.Add(body); }
                string reply;
                // Exact path and query first; if none, the path without the query, which lets one
                // reply answer any query on that path.
                if (!_Replies.TryGetValue(key, out reply))
                    _Replies.TryGetValue(ctx.Request.Url.AbsolutePath, out reply);
                if (OnlyMethod != null && ctx.Request.HttpMethod != OnlyMethod)
                    reply = null;
                ctx.Response.StatusCode = reply == null ? 404 : 200;
                byte[] data = Encoding.UTF8.GetBytes(reply ?? string.Empty);
                ctx.Response.ContentLength64 = data.Length;
                ctx.Response.OutputStream.Write(data, 0, data.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            _Listener.Close();
        }
    }
}
