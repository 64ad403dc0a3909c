/*
 * Keeps one scene-wide manager that owns all persistence: a shared dataService for games, game
 * players and the used-word backup, plus per-language lists of word databases with one file per
 * first character. Awake maps each language to its DataList, and each list keys its files by the
 * number parsed from the file name. A word database's service is created on first request as a
 * GameObject named after the file, carrying a SimpleSQLManager and a DataService. Init, also run
 * on GameManager.OnChangeLanguage, creates the game-state tables and then raises OnInit.
 * CreateGame restores used words, inserts the game and joins the players, raising OnCreateGame and
 * then OnJoinPlayer for each player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Random = UnityEngine.Random;
using SimpleSQL;

/// <summary>
/// Pairs a database manager with its service on one GameObject, so CreateManager can hand back the
/// existing service when it finds a child by the file's name.
/// </summary>
public class DataRel : MonoBehaviour
{
    public SimpleSQLManager manager;
    public DataService service;
}
public class DatabaseManager : MonoBehaviour
{
    /// <summary>
    /// Static events are shared by every DatabaseManager and outlive any one instance; subscribers
    /// must remove their own handlers.
    /// </summary>
    public static Action OnInit;
    public static Action<GameSchema> OnCreateGame;
    public static Action<PlayerModel, GamePlayersSchema> OnJoinPlayer;
    public static Action<PlayerModel> OnLeavePlayer;

    [Serializable]
    public class DataItem
    {
        public TextAsset data;

        private DataService m_dataService;
        /// <summary>
        /// Creates the service on first call through the singleton, so a DatabaseManager must be in
        /// the scene by then.
        /// </summary>
        public DataService dataService()
        {
            if (m_dataService == null)
                m_dataService = DatabaseManager.singleton.CreateManager(data);

            return m_dataService;
        }

    }
    [Serializable]
    public class DataList
    {
        public string lang;
        public List<TextAsset> dataList;

        Dictionary<int, DataItem> data;
        public void Init()
        {
            data = new Dictionary<int, DataItem>();
            foreach (var item in dataList)
            {
                // A file named "x_65" splits on "_" into "x" and "65", giving key 65. A name
                // without "_" throws IndexOutOfRangeException, a non-numeric part throws
                // FormatException, and a repeated key throws ArgumentException from Add.
                var id = item.name.Replace(".bytes", string.Empty).Split(new[] { "_" }, StringSplitOptions.None);
                var charId = int.Parse(id[1]);
                data.Add(charId, new DataItem { data = item });
            }
        }
        public DataService GetService(int charId)
        {
            DataItem item;
            if (data.TryGetValue(charId, out item))
            {
                return item.dataService();
            }
            return null;
        }
        public DataService GetService()
        {
            var all = data.Values.ToArray();
            // Random.Range with int bounds excludes the upper bound, so every index from 0 to
            // Length - 1 can be drawn.
            return all[Random.Range(0, all.Length)].dataService();
        }
    }

    public DataService dataService;
    /// <summary>
    /// Each service handed out by GetWordService is recorded once; Contains relies on the ID-based
    /// Equals.
    /// </summary>
    List<DataService> activeDataServiceList = new List<DataService>();



    public List<DataList> dataList;
    Dictionary<string, DataList> dataDictionary;

    static DatabaseManager m_singleton;
    public static DatabaseManager singleton
    {
        get
        {
            // The reference is cached after the first scene search, and the search repeats only
            // while none is found.
            if (m_singleton == null)
            {
                m_singleton = FindObjectOfType<DatabaseManager>();
            }
            return m_singleton;
        }
    }

    public DataService CreateManager(TextAsset dataFile)
    {
        // The file's name is the lookup key, so TextAssets sharing a name also share a service
        // when a matching child exists.
        var child = transform.Find(dataFile.name);
        if (child != null)
        {
            return child.GetComponent<DataRel>().service;
        }
        var go = new GameObject(dataFile.name);
        // Components added to an inactive GameObject do not run Awake until activation, so
        // dbManager and databaseFile are both set before the new components start up.
        go.SetActive(false);

        var rel = go.AddComponent<DataRel>();

        rel.manager = go.AddComponent<SimpleSQLManager>();
        rel.manager.databaseFile = dataFile;
        rel.service = go.AddComponent<DataService>();
        rel.service.dbManager = rel.manager;
        go.SetActive(true);
        return rel.service;
    }

    void OnEnable()
    {
        RegistrateHandlers();
    }

    void OnDisable()
    {
        UnregistrateHandlers();
    }

    void Awake()
    {
        dataDictionary = new Dictionary<string, DataList>();
        foreach (var item in dataList)
        {
            // For a repeated language the first DataList is kept, and later entries only re-run
            // Init on that first list.
            if (!dataDictionary.ContainsKey(item.lang))
            {
                dataDictionary.Add(item.lang, item);
            }
            dataDictionary[item.lang].Init();
        }
    }

    public DataService GetWordService(string lang, int charId)
    {
        DataList data;
        if (dataDictionary.TryGetValue(lang, out data))
        {
            Debug.Log("----------------" + lang);
            // A character code with no file in this language yields a null service.
            var service = data.GetService(charId);
            if (!activeDataServiceList.Contains(service))
            {
                activeDataServiceList.Add(service);
            }
            return service;
        }
        return null;
    }
    public DataService GetWordService(string lang)
    {
        DataList data;
        if (dataDictionary.TryGetValue(lang, out data))
        {
            var service = data.GetService();
            if (!activeDataServiceList.Contains(service))
            {
                activeDataServiceList.Add(service);
            }
            return service;
        }
        return null;
    }

    void RegistrateHandlers()
    {
        GameManager.OnChangeLanguage += OnChangeLanguage;
    }

    void UnregistrateHandlers()
    {
        GameManager.OnChangeLanguage -= OnChangeLanguage;
    }

    void OnChangeLanguage(string lang)
    {
        Init(lang);
    }
    public void Init(string lang)
    {
        dataService.CreateTable<CWordSchema>();
        dataService.CreateTable<GameSchema>();
        dataService.CreateTable<GamePlayersSchema>();
        OnInit?.Invoke();
    }

    public WordSchema GetWord(string word)
    {
        word = word.ToUpper();

        // A trailing hard or soft sign is dropped before the lookup, unless it is the whole word,
        // and the first letter's code is the database key.
        if (word.Length > 1 && (word[word.Length - 1] == 'Ъ' || word[word.Length - 1] == 'Ь'))
            word = word.Remove(word.Length - 1);

        // After upper-casing, "apple" becomes "APPLE" and the key is 65; an empty word has no
        // first character, so word[0] throws.
        var charId = (int)word[0];

        return GetWordByChar(charId, word);
    }
    public WordSchema GetWordByChar(GameSchema game)
    {
        // Picks a random file of the game's language, then a random word of the game's category
        // from it.
        return GetWordService(game.Lang).GetWord(game);
    }
    public WordSchema GetWordByChar(int charId, GameSchema game)
    {
        return GetWordService(GameManager.Settings.lang, charId).GetWord(game);
    }
    public WordSchema GetWordByChar(int charId, string word)
    {
        // A first letter without a word database (not a capital of the language) finds no word.
        return GetWordService(GameManager.Settings.lang, charId)?.GetWord(word);
    }
    public WordSchema GetWordByChar(int charId, int id)
    {
        return GetWordService(GameManager.Settings.lang, charId).GetWord(id);
    }
    public WordSchema GetWordByCharRand(int charId, GameSchema game)
    {
        return GetWordService(GameManager.Settings.lang, charId).GetWord(game);
    }

    public void CreateGame(List<PlayerModel> players, bool offline, int timeLeft, string category, int timer, string lang, int remoteId = 0)
    {
        // Words removed during the previous game return to their databases before the new game
        // starts.
        dataService.RestoreUsedWords();
        var game = new GameSchema
        {
            IsStarted = false,
            RemoteId = remoteId,
            Offline = offline,
            CurrentUserOrder = -1,
            TimeLeft = timeLeft,
            Category = category,
            Timer = timer,
            Lang = lang
        };
        dataService.Insert(game);
        // The id must be read straight after this Insert, because the next insert on dataService
        // overwrites it.
        var gameId = (int)dataService.GetLastInsertId();
        game.Id = gameId;
        // Subscribers see the game before any OnJoinPlayer for its players.
        OnCreateGame?.Invoke(game);
        foreach (var item in players)
        {
            JoinPlayer(item, gameId);
        }
    }
    public void JoinPlayer(PlayerModel player, int gameId)
    {
        var model = new GamePlayersSchema
        {
            GameId = gameId,
            PlayerId = player.id,
            Name = player.name
        };
        dataService.Insert(model);
        // Same rule as for the game: the player's row id is read before any other insert on
        // dataService.
        model.Id = (int)dataService.GetLastInsertId();
        OnJoinPlayer?.Invoke(player, model);
    }
    public void LeavePlayer(PlayerModel player, int gameId)
    {
        dataService.LeavePlayer(player, gameId);
        OnLeavePlayer?.Invoke(player);
    }
    public void OrderPlayers(int gameId)
    {
        var players = dataService.GetPlayers(gameId).ToArray();
        var i = 0;
        // Orders run 0 to n-1 in the sequence the query returns, since GetPlayers has no ORDER BY.
        foreach (var item in players)
        {
            item.Order = i;
            dataService._Update(item);
            i++;

        }
    }
    /// <summary>
    /// The first entry whose playerId matches wins; a missing player gets -1 and false.
    /// </summary>
    bool TryGetOrder(GameOrder[] orders, string id, out int order)
    {
        foreach (var item in orders)
        {
            if (item.playerId.Equals(id))
            {
                order = item.order;
                return true;
            }
        }
        order = -1;
        return false;
    }
    public void OrderPlayers(int gameId, GameOrder[] orders)
    {
        var players = dataService.GetPlayers(gameId).ToArray();
        foreach (var item in players)
        {
            int order;
            if (TryGetOrder(orders, item.PlayerId, out order))
            {
                item.Order = order;
                dataService._Update(item);
            }
            else
            {
                // A player whose id has no entry in the given orders is removed from the game.
                dataService.Delete(item);
            }
        }
    }
    public int GetLivePlayersCount(GameSchema currentGame)
    {
        return dataService.GetLivePlayersCount(currentGame).Count;
    }
    public GamePlayersSchema FindNextGamePlayer(GameSchema game)
    {
        // Takes the live player with the lowest order above the current one; if none, wraps to the
        // live player with the lowest order of 0 or more, giving null when no live player remains.
        var livePlayers = dataService.GetLivePlayersCount(game).OrderBy(x => x.Order);
        // With live orders 0, 1 and 3 and current order 3, nothing lies above, so it wraps to
        // order 0; with current order -1, order 0 comes first.
        return
        livePlayers.Where(x => x.Order > game.CurrentUserOrder)
        .FirstOrDefault() ?? livePlayers.Where(x => x.Order > -1).FirstOrDefault();
    }
    public GamePlayersSchema FindWinnerGamePlayer(GameSchema game)
    {
        // Takes the first live row in query order, which identifies the winner once only one
        // player is left.
        return dataService.GetLivePlayersCount(game).FirstOrDefault();
    }

    public GamePlayersSchema FindPlayerByOrder(GameSchema game, int order)
    {
        return dataService.FindPlayerByOrder(game, order);
    }
    public GamePlayersSchema FindPlayerById(GameSchema game, string id)
    {
        return dataService.FindPlayerById(game, id);
    }
    public GameSchema GetGame(int id)
    {
        return dataService.GetGame(id);
    }
    public void UpdateGame(GameSchema game)
    {
        dataService._Update(game);
    }
    public void UpdatePlayer(GamePlayersSchema player)
    {
        dataService._Update(player);
    }
    public void DeleteWord(WordSchema word)
    {
        // The word's database is chosen by its First character code and the language in
        // GameManager.Settings, matching how RestoreUsedWords puts words back.
        var charId = (int)word.First[0];
        var manager = GetWordService(GameManager.Settings.lang, charId);
        manager.Delete(word);
    }

    public GamePlayersSchema[] GetGamePlayers(int gameId)
    {
        return dataService.GetPlayers(gameId).ToArray();
    }


}
