/*
 * Runs a local HTTP server on a free loopback port, with its files under a fresh temp folder, and
 * points Settings.Default.ServerURL at it to check where Server's upload and report calls land.
 * The constructor starts the server before changing the setting. Dispose restores the old URL and
 * deletes the folder, so later tests see the original setting.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LordeLio;
using LordeLioServer;
using MeldaRo.Properties;
using Xunit;

namespace MeldaRo.Tests
{
    /// <summary>
    /// LordeLio.Server against the stand-in server (stubs/server), started here on a free port.
    /// </summary>
    public class ServerTests : IDisposable
    {
        /// <summary>
        /// Captured when the instance is created, before the constructor overwrites the setting, so
        /// Dispose can put it back.
        /// </summary>
        private readonly string oldUrl = Settings.Default.ServerURL;
        private readonly string root = Path.Combine(Path.GetTempPath(), "lordelio-" + Guid.NewGuid().ToString("N"));
        private readonly StandInServer server;

        public ServerTests()
        {
            int port = FreePort();
            server = new StandInServer("http://127.0.0.1:" + port + "/", root);
            server.Start();
            Settings.Default["ServerURL"] = "http://127.0.0.1:" + port;
        }

        public void Dispose()
        {
            server.Dispose();
            Settings.Default["ServerURL"] = oldUrl;
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        private static int FreePort()
        {
            // Port 0 makes the OS choose an unused port, which is read back and released for the
            // server to bind.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void UploadedFileArrivesWithItsBytesAndTheServerPathIsReturned()
        {
            byte[] data = { 0, 1, 2, 250, 255 };

            string path = Server.UploadFile("DFS400", data, "result.csv");

            // The returned path is the folder name and the file name joined with a forward slash.
            Assert.Equal("DFS400/result.csv", path);
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(root, "DFS400", "result.csv")));
        }

        [Fact]
        public void ReportArrivesAsTagAndMessage()
        {
            Server.LogMessageToServer("DFS400", "start", "serial 1234");

            Assert.Equal(new[] { "start: serial 1234" }, File.ReadAllLines(Path.Combine(root, "DFS400", "report.log")));
        }

        [Fact]
        public void WithTheServerDownUploadReturnsEmptyAndReportIsSwallowed()
        {
            // Stopping the server first makes the calls fail: the upload returns an empty string,
            // the report throws nothing, and no root folder is ever created.
            server.Dispose();

            Assert.Equal("", Server.UploadFile("DFS400", new byte[] { 1 }, "a.bin"));
            Server.LogMessageToServer("DFS400", "tag", "message");
            Assert.False(Directory.Exists(root));
        }
    }
}
