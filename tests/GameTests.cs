/*
 * Each test builds a fresh scene with Host.BuildScene and runs a frame so the scripts' Start
 * methods run. It then drives the game's scripts directly and checks the database rows, events and
 * replies. Later work, such as the AI's moves and HTTP replies, is pumped by RunFramesUntil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// One class, so that the tests run one at a time: the Unity stand-in holds one scene per process.
public class GameTests
{
    static readonly PlayerModel you = new PlayerModel { id = "you", name = "You" };
    static DatabaseManager Db => DatabaseManager.singleton;

    /// <summary>
    /// This frame runs GameManager.Start, whose language event has DatabaseManager make the game
    /// tables before the game starts.
    /// </summary>
    static GameManager StartGame()
    {
        var game = Host.BuildScene();
        Scene.RunFrame();
        game.StartOfflineGame(you, 1, 0.5f, "ölkə");
        return game;
    }

    /// <summary>
    /// Sleeping between frames gives thread-pool work, such as HTTP sends, time to finish before
    /// the next check.
    /// </summary>
    static void RunFramesUntil(Func<bool> done)
    {
        var until = DateTime.Now.AddSeconds(10);
        while (!done())
        {
            Assert.True(DateTime.Now < until, "timed out");
            Scene.RunFrame();
            Thread.Sleep(10);
        }
    }

    static List<CWordSchema> UsedWords() => Db.dataService.dbManager.Query<CWordSchema>("SELECT * FROM CWordSchema");

    [Fact]
    public void StartMakesTablesAndBeginsAnOfflineGame()
    {
        var inits = 0;
        Action onInit = () => inits++;
        DatabaseManager.OnInit += onInit;
        var game = Host.BuildScene();
        Scene.RunFrame();
        DatabaseManager.OnInit -= onInit;
        game.StartOfflineGame(you, 2, 0.5f, "ölkə");

        Assert.Equal(1, inits);
        var current = Db.GetGame(game.GetCurrentGame.Id);
        Assert.True(current.IsStarted);
        // The human and the two AIs get orders 0, 1 and 2, and the turn starts with the human.
        Assert.Equal(new[] { 0, 1, 2 }, Db.GetGamePlayers(current.Id).Select(p => p.Order));
        Assert.Equal(you.id, Db.FindPlayerByOrder(current, current.CurrentUserOrder).PlayerId);
    }

    [Fact]
    public void MovePlaysKnownWordsOnTheNeededLetterInTurn()
    {
        var game = StartGame();
        var current = game.GetCurrentGame;
        var ai = new PlayerModel { id = Db.FindPlayerByOrder(current, 1).PlayerId };

        // The empty word is refused outright, and the next three are not known words; the turn
        // stays at order 0 throughout.
        Assert.False(game.Move(you, ""));
        Assert.False(game.Move(you, "НЕТТАКОГО"));
        Assert.False(game.Move(you, "hello"));
        Assert.False(game.Move(you, "ь"));
        Assert.Equal(0, current.CurrentUserOrder);

        // A lower-case word with a stray trailing ь still finds АВСТРИЯ, which moves to the
        // used-word table as the turn passes to the AI.
        Assert.True(game.Move(you, "австрияь"));
        Assert.Equal(1, current.CurrentUserOrder);
        Assert.Null(Db.GetWord("АВСТРИЯ"));
        Assert.Equal("АВСТРИЯ", UsedWords().Single().Text);

        // ЯПОНИЯ is refused for the human, whose turn is over, and ГАНА for the AI, since after
        // АВСТРИЯ the needed letter is Я.
        Assert.False(game.Move(you, "ЯПОНИЯ"));
        Assert.False(game.Move(ai, "ГАНА"));
        Assert.Equal(1, current.CurrentUserOrder);
        Assert.True(game.Move(ai, "ЯПОНИЯ"));
    }

    [Fact]
    public void AIAnswersOnTheNeededLetterThenGivesUpAtItsMoveLimit()
    {
        var game = Host.BuildScene();
        // Short move times and a move count of 1 let the AI finish within the test; all are set
        // before the first frame and the game start.
        game.settings.minAIMoveTime = 0;
        game.settings.maxAIMoveTime = 1;
        game.settings.minAIMoveCount = 1;
        Scene.RunFrame();
        game.StartOfflineGame(you, 1, 0f, "ölkə");
        var current = game.GetCurrentGame;

        // КИТАЙ ends in Й, so the AI's answer must start with Й; the test expects ЙЕМЕН to be the
        // last word used.
        Assert.True(game.Move(you, "КИТАЙ"));
        RunFramesUntil(() => current.CurrentUserOrder == 0);
        Assert.Equal("ЙЕМЕН", UsedWords().Last().Text);

        Assert.True(game.Move(you, "НЕПАЛ"));
        // After НЕПАЛ the AI gives up instead of answering, which leaves the human as the only
        // live player and stops the game.
        RunFramesUntil(() => !current.IsStarted);
        Assert.Equal(you.id, Db.FindWinnerGamePlayer(current).PlayerId);
    }

    [Fact]
    public void UsedWordsAreRestoredByTheNextGame()
    {
        var game = StartGame();
        Assert.True(game.Move(you, "ГАНА"));
        Assert.Null(Db.GetWord("ГАНА"));

        // Creating another game puts ГАНА back among the words and empties the used-word table.
        Db.CreateGame(new List<PlayerModel> { you }, true, 0, "ölkə", 0, "ru");
        Assert.Equal("ГАНА", Db.GetWord("ГАНА").Text);
        Assert.Empty(UsedWords());
    }

    [Fact]
    public void RecordsOrderWrapAndLeave()
    {
        var game = Host.BuildScene();
        Scene.RunFrame();
        var players = new[] { "a", "b", "c", "d" }.Select(id => new PlayerModel { id = id, name = id }).ToList();
        Db.CreateGame(players, true, 0, "Free", 0, "ru");
        var current = game.GetCurrentGame;

        // Player b gets no order, and after OrderPlayers the test expects it gone from the game,
        // leaving three rows.
        var orders = new[] { new GameOrder { playerId = "a", order = 2 }, new GameOrder { playerId = "c", order = 0 }, new GameOrder { playerId = "d", order = 1 } };
        Db.OrderPlayers(current.Id, orders);
        Assert.Equal(new[] { "a2", "c0", "d1" }, Db.GetGamePlayers(current.Id).Select(p => p.PlayerId + p.Order));

        // Turns wrap: from order 0 the next player is d at 1, and from order 2, the highest, the
        // turn goes back to c at 0.
        current.CurrentUserOrder = 0;
        Assert.Equal("d", Db.FindNextGamePlayer(current).PlayerId);
        current.CurrentUserOrder = 2;
        Assert.Equal("c", Db.FindNextGamePlayer(current).PlayerId);

        // Leaving deletes a's row, so two live players, c and d, remain.
        Db.LeavePlayer(players[0], current.Id);
        Assert.Null(Db.FindPlayerById(current, "a"));
        Assert.Equal(2, Db.GetLivePlayersCount(current));
    }

    [Fact]
    public void APIReachesTheGameServer()
    {
        Host.BuildScene();
        Scene.RunFrame();
        var request = new CreateGameRequest { userId = "u1", language = "ru", categotyName = "ölkə" };
        string unreachable = null;
        // Nothing listens on the server's port yet, so the request fails and API reports unknown
        // error.
        API.instance.CreateGame(request, (error, data) => unreachable = error);
        RunFramesUntil(() => unreachable != null);
        Assert.Equal("unknown error", unreachable);

        // A server whose answers don't parse into the reply reports an error, not a success.
        var errors = new List<string>();
        using (var nullServer = new HttpListener())
        {
            nullServer.Prefixes.Add("http://127.0.0.1:4444/");
            nullServer.Start();
            // Each GetContextAsync takes one request, so this listener answers the next three with
            // the JSON text null.
            for (var i = 0; i < 3; i++)
                nullServer.GetContextAsync().ContinueWith(t => { t.Result.Response.OutputStream.Write(Encoding.UTF8.GetBytes("null")); t.Result.Response.Close(); });
            API.instance.CreateGame(request, (error, data) => errors.Add(error));
            API.instance.GetWords((error, data) => errors.Add(error));
            API.instance.GetCategories((error, data) => errors.Add(error));
            RunFramesUntil(() => errors.Count == 3);
        }
        Assert.All(errors, error => Assert.Equal("unknown error", error));

        // Runs the server program's entry point in-process on a background thread; the next line
        // polls until port 4444 accepts a connection.
        new Thread(() => Assembly.Load("GameServer").EntryPoint.Invoke(null, new object[] { new string[0] })) { IsBackground = true }.Start();
        RunFramesUntil(() => { try { new TcpClient("127.0.0.1", 4444).Dispose(); return true; } catch (SocketException) { return false; } });

        CreateGameResponce created = null;
        API.instance.CreateGame(request, (error, data) => created = data);
        RunFramesUntil(() => created != null);
        MoveResponce moved = null;
        // u1 is the only player of the new game, so the server gives nextOrder (0 + 1) % 1 = 0.
        API.instance.MovePlayer(new MoveRequest { playerId = "u1", word = "АВСТРИЯ", remoteGameId = created.remoteGameId }, (error, data) => moved = data);
        CheckGameEventResponce events = null;
        API.instance.CheckGameEvents(new CheckGameEventRequest { userId = "u1", remoteGameId = created.remoteGameId }, (error, data) => events = data);
        WordsResponce[] words = null;
        API.instance.GetWords((error, data) => words = data);
        string missing = null;
        // This id was never created, so the server answers Not Found and API reports unknown
        // error.
        API.instance.CheckGameEvents(new CheckGameEventRequest { userId = "u1", remoteGameId = created.remoteGameId + 1 }, (error, data) => missing = error);
        RunFramesUntil(() => moved != null && events != null && words != null && missing != null);

        Assert.True(moved.success);
        Assert.Equal(0, moved.nextOrder);
        Assert.Equal("u1", events.orders.Single().playerId);
        Assert.Contains(words, w => w.Text == "АВСТРИЯ" && w.First == "А");
        Assert.Equal("unknown error", missing);
    }

    [Fact]
    public void RewardedAdGivesTwoCoinsThenCallsBack()
    {
        Host.BuildScene();
        var calls = new List<string>();
        AdManager.singleton.ShowAd(() => calls.Add("callback"));
        Assert.Empty(calls);

        Scene.RunFrame();
        Action onEnd = () => calls.Add("end");
        AdManager.OnEndShowVideo += onEnd;
        AdManager.singleton.ShowAd(() => calls.Add("callback"));
        AdManager.OnEndShowVideo -= onEnd;

        // The callback comes before the OnEndShowVideo event, and AccountManager ends with 2
        // coins.
        Assert.Equal(new[] { "callback", "end" }, calls);
        Assert.Equal(2, AccountManager.Instance.coins);
        Assert.True(GameObject.Find("EventSystem").GetComponent<EventSystem>().enabled);
    }

    [Fact]
    public void GetCategoryByTextFindsKeysOnly()
    {
        // ölkə gives 1, while its upper-case form is not found and gives 0.
        Assert.Equal(1, GlobalSettings.GetCategoryByText("ölkə"));
        Assert.Equal(0, GlobalSettings.GetCategoryByText("ÖLKƏ"));
    }

    [Fact]
    public void SetParentLinksTransformsByIndex()
    {
        Scene.New();
        var transforms = new[] { "a", "b", "c" }.Select(name => new GameObject(name).transform).ToArray();
        var trigger = new GameObject("trigger").AddComponent<SetParentTraigger>();
        trigger.transforms = transforms;
        // Per the asserts, this text links transforms[1] under transforms[0] and transforms[2]
        // under transforms[1].
        trigger.__SetParent("1:0::2:1");
        Assert.Same(transforms[0], transforms[1].parent);
        Assert.Same(transforms[1], transforms[2].parent);
    }
}
