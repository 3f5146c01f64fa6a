// Stand-in for the reporting web service of LordeLio.Server: see StandInServer.cs.
using System;

namespace LordeLioServer
{
    static class Program
    {
        /// <summary>
        /// LordeLioServer.exe PREFIX ROOT, e.g. http://127.0.0.1:5002/ ./server-root
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: LordeLioServer.exe http://127.0.0.1:PORT/ ROOT_FOLDER");
                return 2;
            }
            var server = new StandInServer(args[0], args[1]);
            server.Start();
            Console.WriteLine("Listening on {0}, files under {1}. Ctrl+C stops.", args[0], args[1]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
