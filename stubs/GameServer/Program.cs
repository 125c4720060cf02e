// The game server stand-in's console: settings from arguments (--port, --version, --maintenance, --data, and the
// match's --match-seconds and --match-size, the number of fighters that idle ones fill up), then one command a line:
//   send <userId|all> <event> [payload]   sends any event to a player (force-kick, game-ended, ...)
//   continue <userId>                      marks the account as having left a match unfinished
//   quit
using System;
using System.IO;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var settings = new Settings { DataDir = Path.Combine(AppContext.BaseDirectory, "Resources") };
            float matchSeconds = 0;
            int matchSize = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": settings.Port = int.Parse(args[i + 1]); break;
                    case "--version": settings.Version = args[i + 1]; break;
                    case "--maintenance": settings.Maintenance = args[i + 1] == "1"; break;
                    case "--data": settings.DataDir = args[i + 1]; break;
                    case "--match-seconds": matchSeconds = float.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
                    case "--match-size": matchSize = int.Parse(args[i + 1]); break;
                }
            }
            var server = new Server(settings);
            if (matchSeconds > 0) server.MatchSeconds = matchSeconds;
            if (matchSize > 0) server.MatchSize = matchSize;
            server.Start();
            Console.WriteLine("[server] listening on 127.0.0.1:" + server.Port);
            while (true)
            {
                string line = Console.ReadLine();
                if (line == null)
                {
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite); // no console: run until stopped
                }
                var w = line.Trim().Split(' ', 4);
                if (w[0] == "quit")
                    break;
                if (w[0] == "send" && w.Length >= 3)
                    server.Push(w[1], w[2], w.Length > 3 ? w[3] : "");
                else if (w[0] == "continue" && w.Length == 2)
                    server.Read(s => s.Accounts.TryGetValue(w[1], out var a) ? a.UnfinishedMatch = true : false);
            }
            server.Stop();
        }
    }
}
