/*
 * Sends data to a remote server with synchronous HTTP POST requests made through HttpWebRequest.
 * The base address is read from the application settings on each call. UploadFile posts raw bytes
 * and returns the stored path from the JSON reply. LogMessageToServer wraps a tag and a message in
 * JSON and posts them through SendPostRequest. Both request paths catch every exception and return
 * an empty string instead of throwing.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using MeldaRo.Properties;

namespace LordeLio
{
    /// <summary>
    /// Target for the JSON reply to an upload. Newtonsoft maps the reply's keys onto these public
    /// fields by name, and only file_path is read.
    /// </summary>
    public class UploadFileResponse
    {
        public string status;
        public string file_path;
    }

    public class ServerReportMessage
    {
        /// <summary>
        /// Serialized as a JSON object with "tag" and "message" keys.
        /// </summary>
        public string tag;
        public string message;
    }

    public class Server
    {
        /// <summary>
        /// Read on every call, so a changed setting applies to the next request. API paths are
        /// appended by plain concatenation, so no separator is added between the base address and
        /// the path.
        /// </summary>
        private static string ServerURL
        {
            get
            {
                return Settings.Default.ServerURL;
            }
        }

        /// <summary>
        /// Returns the server's file_path for the upload. It returns "" if the connection, the
        /// timeout or the parsing fails, because each of these throws into the catch. A reply of
        /// JSON null deserializes to null, and reading file_path then throws into the same catch.
        /// </summary>
        public static string UploadFile(string product, byte[] data, string fileName)
        {
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(ServerURL + "/api/upload-file/" + product);
                req.Method = "POST";
                req.ContentType = "application/octet-stream";
                req.ContentLength = data.Length;
                // The file name goes in a custom header, because the body carries only the raw
                // bytes.
                req.Headers.Add("FileName", fileName);
                req.Timeout = 5000; // 5s

                var reqStream = req.GetRequestStream();
                reqStream.Write(data, 0, data.Length);
                reqStream.Close();

                var resp = req.GetResponse();
                var sr = new StreamReader(resp.GetResponseStream());
                var respStr = sr.ReadToEnd();
                sr.Close();

                reqStream.Close();
                resp.Close();

                var uploadRepsonse = JsonConvert.DeserializeObject<UploadFileResponse>(respStr);
                return uploadRepsonse.file_path;
            }
            catch (Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// Fire-and-forget: the reply text returned by SendPostRequest is discarded, so a failed
        /// report is never seen by the caller.
        /// </summary>
        public static void LogMessageToServer(string product, string tag, string message)
        {
            var payload = new ServerReportMessage();
            payload.tag = tag;
            payload.message = message;

            var post = JsonConvert.SerializeObject(payload);
            SendPostRequest("/api/report/" + product, post);
        }

        private static string SendPostRequest(string api, string post)
        {
            try
            {
                // ContentLength must be the UTF-8 byte count, not the string length. For example,
                // a 10-character message containing two 3-byte characters is 14 bytes.
                var data = Encoding.UTF8.GetBytes(post);

                var req = (HttpWebRequest)WebRequest.Create(ServerURL + api);
                req.Method = "POST";
                req.ContentType = "application/json";
                req.ContentLength = data.Length;
                req.Timeout = 3000; // 3s

                var reqStream = req.GetRequestStream();
                reqStream.Write(data, 0, data.Length);
                reqStream.Close();

                var resp = req.GetResponse();
                var respStream = resp.GetResponseStream();
                var sr = new StreamReader(respStream);
                var respStr = sr.ReadToEnd();
                sr.Close();

                respStream.Close();
                resp.Close();

                return respStr;
            }
            catch (Exception e)
            {
                return "";
            }
        }
    }
}
