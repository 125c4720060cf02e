// Test helper: hosts the server stand-in on a free loopback port, builds scene 0 with the start's builder in a
// fresh data folder, and steps the loop until a reply is handled.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameHarness : IDisposable
{
    public readonly GameServer.Server Server;
    public readonly string DataDir;
    readonly bool ownsServer;
    static List<(FieldInfo, object)> initialStatics;
    /// <summary>Errors and exceptions the game logged: a job that works logs none.</summary>
    public readonly List<string> Errors = new List<string>();
    readonly Application.LogCallback onLog;

    public GameHarness(GameServer.Server server = null, string dataDir = null, Action<GameServer.Settings> configure = null)
    {
        ownsServer = server == null;
        DataDir = dataDir ?? Directory.CreateTempSubdirectory("game").FullName;
        Server = server ?? StartServer(configure, Path.Combine(DataDir, "accounts.json"));
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Environment.SetEnvironmentVariable("GAME_SOCIAL_ID", null);
        Engine.Reset();
        ResetStatics();
        onLog = (condition, stack, type) => Errors.Add(condition + "\n" + stack);
        Application.logMessageReceived += onLog;
        SceneZero.Build(new StartSettings { Port = Server.Port });
    }

    public static GameServer.Server StartServer(Action<GameServer.Settings> configure = null, string accountsFile = null)
    {
        var settings = new GameServer.Settings { Port = 0, DataDir = Path.Combine(AppContext.BaseDirectory, "Resources"), AccountsFile = accountsFile };
        configure?.Invoke(settings);
        var server = new GameServer.Server(settings);
        server.Start();
        return server;
    }

    /// <summary>Every test is a fresh start of the app: the game's and plugins' static fields go back to their first values.</summary>
    static void ResetStatics()
    {
        var types = typeof(GameControl).Assembly.GetTypes().Concat(typeof(LeanTween).Assembly.GetTypes());
        var fields = types.Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).ToList();
        if (initialStatics == null)
            initialStatics = fields.Select(f => (f, f.GetValue(null))).ToList();
        foreach (var (f, v) in initialStatics)
        {
            bool fresh = v != null && !(v is string) && !(v is Array) && !(v is Delegate) && !(v is UnityEngine.Object)
                && !f.FieldType.IsValueType && v.GetType().GetConstructor(Type.EmptyTypes) != null;
            f.SetValue(null, fresh ? Activator.CreateInstance(v.GetType()) : v);
        }
    }

    /// <summary>Steps the loop (a frame every 1/30 s of game time) until the condition holds; network replies arrive in real time.</summary>
    public void StepUntil(Func<bool> condition, float timeoutSeconds = 10)
    {
        var deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
        while (!condition())
        {
            if (DateTime.UtcNow > deadline)
                throw new TimeoutException("condition not met in " + timeoutSeconds + " s");
            Engine.Step(1 / 30f);
            Thread.Sleep(2);
        }
    }

    /// <summary>Steps the given game time.</summary>
    public void Step(float seconds)
    {
        for (float t = 0; t < seconds; t += 1 / 30f)
        {
            Engine.Step(1 / 30f);
            Thread.Sleep(1);
        }
    }

    public GameControl Game => GameControl._current;

    /// <summary>The guest login as the player does it: connect, Guest, OK, type the name, OK, until the data is in.</summary>
    public void LoginGuest(string name)
    {
        LoginGuestUntilKicked(name);
        StepUntil(() => GameControl.isLoggedIn);
    }

    /// <summary>The guest login up to the name's OK, for a server that kicks instead of logging in.</summary>
    public void LoginGuestUntilKicked(string name)
    {
        StepUntil(() => GameClient.isConnected && Game.loginBtns.activeInHierarchy);
        Game.LoginGuest();
        Step(0.5f);
        Tap(Game.noticePnl.okBtn);
        Step(1.5f);
        Game.usernamePnl.textInput.text = name;
        Tap(Game.usernamePnl.okBtn);
    }

    /// <summary>Taps the title screen and waits until the main menu is in front, with the news popup over it.</summary>
    public void TapToStart()
    {
        Step(1.1f);
        Game.TitleScreenTapToStart();
        Step(1f);
        // the news the server serves come up over the menu once their images are in
        StepUntil(() => Server.News.Count == 0 || Game.newsControl.pnlNews.activeSelf);
    }

    /// <summary>Closes the news and daily login popups the menu opens with, as the player taps them away.</summary>
    public void ClosePopups()
    {
        Step(1);
        for (int i = 0; i < 10 && Game.activePanels[0] != Game.pnlMain; i++)
        {
            if (Game.activePanels[0] == Game.newsControl.pnlNews) Game.newsControl.ClosePnlNews();
            else Game.CloseDailyLogin();
            Step(0.5f);
        }
    }

    /// <summary>
    /// The app started again on the data folder this run left, as the start does it: this harness is disposed (its
    /// server keeps the accounts in the folder), and the new one (with a server of its own) is logged in and past the title.
    /// </summary>
    public GameHarness Restart()
    {
        Dispose();
        var next = new GameHarness(dataDir: DataDir);
        next.StepUntil(() => GameControl.isLoggedIn);
        next.TapToStart();
        return next;
    }

    /// <summary>
    /// A returning player: Ann's guest account as prepare leaves it, with the other accounts added, and the app started
    /// again on its saved data, past the title.
    /// </summary>
    public static GameHarness Returning(Action<GameServer.Account> prepare, params GameServer.Account[] others)
    {
        var first = new GameHarness();
        first.LoginGuest("Ann");
        first.Server.Read(s =>
        {
            prepare(s.Accounts[GameControl.myUserData.id]);
            foreach (var o in others) s.Accounts[o.Id] = o;
            return 0;
        });
        return first.Restart();
    }

    /// <summary>A match for the player (as matchmaking would start it), until the fight begins with every fighter in.</summary>
    public GameServer.Server.Match StartMatch()
    {
        var match = Server.StartMatchFor(GameControl.myUserData.id);
        StepUntil(() => BattleController.matchStart && BattleController._current.canvasBattle.activeInHierarchy && BattleController._current.players.Count == match.Fighters.Count);
        Step(0.5f);
        return match;
    }

    /// <summary>
    /// A match the logged-in player joins second, through the lobby: another player's party (a wire client, returned)
    /// searches first, so the match lists it first and puts the player on the second team.
    /// </summary>
    public WireClient MatchAfter(string other)
    {
        Server.MatchWaitMs = 100000;
        var client = new WireClient(Server.Port);
        client.Login(other);
        client.Send("startLobby", "0");
        client.Send("LobbyReady", "1");
        client.WaitFor("findingmatch");
        var lobby = Game.lobbyControl;
        lobby.OpenLobby(0);
        StepUntil(() => lobby.owner != null);
        lobby.ButtonReady();
        StepUntil(() => lobby.isFinding);
        Server.MatchWaitMs = 0;
        StepUntil(() => BattleController.matchStart && BattleController._current.canvasBattle.activeInHierarchy);
        Step(0.5f);
        return client;
    }

    /// <summary>The logged-in player's account on the server.</summary>
    public GameServer.Account MyAccount() => Server.Read(s => s.Accounts[GameControl.myUserData.id]);

    /// <summary>The alert's text while it shows, else null.</summary>
    public string Alert() => Game.noticePnl.gameObject.activeInHierarchy ? Game.noticePnl.noticeTxt.text : null;

    /// <summary>The amount a currency counter panel shows.</summary>
    public static string Counter(GameObject pnl) => pnl.transform.GetChild(1).GetComponent<Text>().text;

    /// <summary>Taps a button: the button itself, or the one on the component's object.</summary>
    public static void Tap(Component c) => (c as Button ?? c.GetComponent<Button>()).onClick.Invoke();

    public static void Tap(GameObject g) => g.GetComponent<Button>().onClick.Invoke();

    public void Dispose()
    {
        Application.logMessageReceived -= onLog;
        Engine.Reset();
        if (ownsServer)
            Server.Stop();
        Assert.Empty(Errors);
    }
}
