// The host's part, which Unity plays in the game: builds the scene that Unity would load, runs
// its frames, and lets a person play against the computer in the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SimpleSQL;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Host
{
    /// <summary>
    /// A fresh scene with its own persistentDataPath; each object's fields are set while it is
    /// inactive, then it is activated.
    /// </summary>
    public static GameManager BuildScene()
    {
        Scene.New();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("words").FullName;

        var data = Inactive("GameData");
        var sql = data.AddComponent<SimpleSQLManager>();
        sql.databaseFile = Resources.Load<TextAsset>("GameData");
        var service = data.AddComponent<DataService>();
        service.dbManager = sql;
        data.SetActive(true);

        var words = Inactive("DatabaseManager");
        var database = words.AddComponent<DatabaseManager>();
        database.dataService = service;
        var assets = Enumerable.Range(1040, 32).Select(code => Resources.Load<TextAsset>($"Words/ru_{code}")).ToList();
        database.dataList = new List<DatabaseManager.DataList> { new DatabaseManager.DataList { lang = "ru", dataList = assets } };
        words.SetActive(true);

        var manager = Inactive("GameManager");
        var game = manager.AddComponent<GameManager>();
        game.settings = new GameSettings { lang = "ru", minAIMoveTime = 2, maxAIMoveTime = 5, minAIMoveCount = 4, maxAIMoveCount = 10 };
        manager.SetActive(true);

        new GameObject("API").AddComponent<API>();
        new GameObject("AdManager").AddComponent<AdManager>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("AccountManager").AddComponent<AccountManager>();
        return game;
    }

    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static void Main()
    {
        var game = BuildScene();
        var you = new PlayerModel { id = "you", name = "You" };
        var yourTurn = false;
        GameManager.OnChangePlayer += player => yourTurn = player.PlayerId == you.id;
        Scene.RunFrame();
        game.StartOfflineGame(you, 1, 0.5f, "ölkə");
        while (game.GetCurrentGame.IsStarted)
        {
            if (!yourTurn)
            {
                Thread.Sleep(20);
                Scene.RunFrame();
                continue;
            }
            Console.WriteLine("Your word:");
            var line = Console.ReadLine();
            if (line == null) return;
            game.Move(you, line.Trim());
        }
    }
}
