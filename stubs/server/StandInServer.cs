// Stand-in for the reporting web service that LordeLio.Server (MeldaRo/src/LordeLio/Server.cs)
// talks to: POST /api/upload-file/<product> (body = file bytes, header FileName) and
// POST /api/report/<product> (JSON {tag, message}). Files and reports are kept under a root folder.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace LordeLioServer
{
    public class StandInServer : IDisposable
    {
        private class ReportMessage
        {
            public string tag { get; set; }
            public string message { get; set; }
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly string root;
        private Thread thread;

        /// <param name="prefix">e.g. http://127.0.0.1:5002/</param>
        /// <param name="root">folder that receives &lt;product&gt;/&lt;FileName&gt; and &lt;product&gt;/report.log</param>
        public StandInServer(string prefix, string root)
        {
            this.root = root;
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Answer(context, 500, new { status = "error", message = e.Message });
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            // Segments: "/", "api/", "upload-file/" or "report/", "<product>"
            var segments = request.Url.Segments;
            if (request.HttpMethod != "POST" || segments.Length != 4 || segments[1] != "api/")
            {
                Answer(context, 404, new { status = "error", message = "not found" });
                return;
            }
            string action = segments[2].TrimEnd('/');
            string product = Uri.UnescapeDataString(segments[3]);
            string folder = Path.Combine(root, product);

            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }

            if (action == "upload-file")
            {
                string fileName = request.Headers["FileName"];
                if (string.IsNullOrEmpty(fileName))
                {
                    Answer(context, 400, new { status = "error", message = "FileName header missing" });
                    return;
                }
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, fileName), body);
                Answer(context, 200, new { status = "ok", file_path = product + "/" + fileName });
            }
            else if (action == "report")
            {
                var report = JsonConvert.DeserializeObject<ReportMessage>(Encoding.UTF8.GetString(body));
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "report.log"), report.tag + ": " + report.message + Environment.NewLine);
                Answer(context, 200, new { status = "ok" });
            }
            else
            {
                Answer(context, 404, new { status = "error", message = "not found" });
            }
        }

        private static void Answer(HttpListenerContext context, int status, object answer)
        {
            byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }
    }
}
