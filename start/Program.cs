// The start: hosts the game server stand-in on this machine (unless --no-server), builds scene 0 and runs the loop in
// real time. Each typed line stands for a tap or key of the player (see Commands).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Main parses the flags, may start the local server, then feeds typed lines to Commands one
    /// per frame until Engine.Run returns and the server is stopped.
    /// </summary>
    public static void Main(string[] args)
    {
        var settings = new StartSettings();
        bool hostServer = true;
        float matchSeconds = 0;
        int matchSize = 0;
        for (int i = 0; i < args.Length; i++)
        {
            // Unknown arguments fall through the switch and are ignored; each valued flag consumes
            // the next argument.
            switch (args[i])
            {
                case "--host": settings.Host = args[++i]; break;
                case "--port": settings.Port = int.Parse(args[++i]); break;
                case "--data": Environment.SetEnvironmentVariable("GAME_DATA_DIR", args[++i]); break;
                case "--no-server": hostServer = false; break;
                // The invariant culture makes "1.5" parse the same under any locale.
                case "--match-seconds": matchSeconds = float.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
                case "--match-size": matchSize = int.Parse(args[++i]); break;
            }
        }
        GameServer.Server server = null;
        if (hostServer)
        {
            server = new GameServer.Server(new GameServer.Settings { Port = settings.Port, DataDir = Path.Combine(AppContext.BaseDirectory, "Resources"),
                AccountsFile = Path.Combine(Application.persistentDataPath, "accounts.json") });
            // A zero or negative value leaves the server's own default.
            if (matchSeconds > 0) server.MatchSeconds = matchSeconds;
            if (matchSize > 0) server.MatchSize = matchSize;
            server.Start();
        }
        var lines = new ConcurrentQueue<string>();
        // The background reader thread does not keep the process alive, and end of input queues
        // "quit".
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Enqueue(l); lines.Enqueue("quit"); }) { IsBackground = true }.Start();
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; lines.Enqueue("quit"); }; // Ctrl+C quits as `quit` does
        var commands = new Commands(server);
        // At most one line is taken per frame; with none queued, Run gets null.
        Engine.BeforeFrame += () => { commands.Run(lines.TryDequeue(out var l) ? l : null); };
        SceneZero.Build(settings);
        Engine.Run();
        // Runs once the loop ends; it is skipped when --no-server was given.
        server?.Stop();
    }
}
