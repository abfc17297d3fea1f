// Stand-in for the game's server: starts GameServer on the port from the first argument, GAME_SERVER_PORT or 5080, until Ctrl+C.
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        public const int DefaultPort = 5080;

        public static void Main(string[] args)
        {
            var port = args.Length > 0
                ? int.Parse(args[0])
                : int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? DefaultPort.ToString());

            var server = new GameServer();
            server.Start(port);
            Console.WriteLine("Game server stand-in listening on http://127.0.0.1:" + port + "/");

            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };
            stopped.WaitOne();
            server.Stop();
        }
    }
}
