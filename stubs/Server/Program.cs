// Starts the stand-in API server: `Server [--port N] [--data FILE]` (default port 5080).
using System;
using System.Threading;

namespace StandIn.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 5080;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--data") data = args[++i];
            }
            using var server = new ApiServer(port, data);
            server.Start();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
