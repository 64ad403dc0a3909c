/*
 * Drives an offline game over rows that DatabaseManager keeps. StartOfflineGame gathers the human
 * and the AIs, has DatabaseManager create the game and order the players, and relies on the
 * OnCreateGame event for the game row it then updates. Move accepts a word only from the player on
 * turn, only on the needed letter and only while it is still unused; it then consumes the word and
 * passes the turn through NextTurn, which saves the row and raises OnChangePlayer. An AI that
 * gives up is marked lost through OnSurrendered, and the game stops when one live player remains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an offline game: the turns, the chain of words and the computer opponents.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static Action<GamePlayersSchema> OnChangePlayer;
    public static Action<string> OnChangeLanguage;

    public GameSettings settings;

    static GameManager m_singleton;
    /// <summary>
    /// Needs an active GameManager in the scene on first use; the one found is kept for later
    /// calls.
    /// </summary>
    public static GameSettings Settings
    {
        get
        {
            if (m_singleton == null)
            {
                m_singleton = FindObjectOfType<GameManager>();
            }
            return m_singleton.settings;
        }
    }

    GameSchema m_currentGame;
    public GameSchema GetCurrentGame
    {
        get { return m_currentGame; }
    }

    List<AI> ais = new List<AI>();
    string lastWord;

    void OnEnable()
    {
        DatabaseManager.OnCreateGame += OnCreateGame;
    }

    void OnDisable()
    {
        DatabaseManager.OnCreateGame -= OnCreateGame;
        foreach (var ai in ais) ai.UnregistrateHandlers();
    }

    void Start()
    {
        // DatabaseManager makes the game tables when it hears the language.
        OnChangeLanguage?.Invoke(settings.lang);
    }

    void OnCreateGame(GameSchema game)
    {
        m_currentGame = game;
        lastWord = null;
    }

    public void StartOfflineGame(PlayerModel player, int aiCount, float aiQuality, string category)
    {
        var players = new List<PlayerModel> { player };
        for (int i = 0; i < aiCount; i++)
        {
            var ai = new AI(i);
            ai.Init(this, aiQuality);
            ai.RegistrateHandlers();
            ai.OnSurrendered += OnSurrendered;
            ais.Add(ai);
            players.Add(ai.player);
        }
        // m_currentGame is set only by OnCreateGame, so the next line needs CreateGame to have
        // raised that event before it returns.
        DatabaseManager.singleton.CreateGame(players, true, 0, category, 0, settings.lang);
        DatabaseManager.singleton.OrderPlayers(m_currentGame.Id);
        m_currentGame.IsStarted = true;
        // The first turn goes to whichever player FindNextGamePlayer returns from the stored
        // order.
        NextTurn();
    }

    /// <summary>
    /// Plays the word for the player; a refused word leaves the turn where it is.
    /// </summary>
    public bool Move(PlayerModel player, string word)
    {
        var current = m_currentGame == null || !m_currentGame.IsStarted ? null
            : DatabaseManager.singleton.FindPlayerByOrder(m_currentGame, m_currentGame.CurrentUserOrder);
        if (current == null || current.PlayerId != player.id) return Refuse(player, "it is not your turn");
        if (string.IsNullOrEmpty(word)) return Refuse(player, "no word");

        var letter = NeededLetter();
        // Only the typed first letter is upper-cased, since the needed letter comes from stored
        // text. After АВСТРИЯ, a typed яблоко passes this check because 'я' becomes 'Я'.
        if (letter != '\0' && char.ToUpper(word[0]) != letter) return Refuse(player, "the word must start with " + letter);
        var found = DatabaseManager.singleton.GetWord(word);
        if (found == null) return Refuse(player, "no such word: " + word);

        DatabaseManager.singleton.DeleteWord(found);
        // The stored text, not what was typed, becomes the chain's last word.
        lastWord = found.Text;
        Debug.Log(player.name + ": " + found.Text);
        NextTurn();
        return true;
    }

    bool Refuse(PlayerModel player, string reason)
    {
        Debug.Log(player.name + ": refused, " + reason);
        return false;
    }

    /// <summary>
    /// The last letter of the last word, a trailing Ъ or Ь dropped; none before the first word.
    /// </summary>
    char NeededLetter()
    {
        // Example: МЕДВЕДЬ trims to МЕДВЕД, so the next word must start with Д.
        if (lastWord == null) return '\0';
        var word = lastWord.TrimEnd('Ъ', 'Ь');
        return word[word.Length - 1];
    }

    public WordSchema GetWordAI()
    {
        var letter = NeededLetter();
        if (letter == '\0') return DatabaseManager.singleton.GetWordByChar(m_currentGame);
        return DatabaseManager.singleton.GetWordByCharRand(letter, m_currentGame);
    }

    void NextTurn()
    {
        var next = DatabaseManager.singleton.FindNextGamePlayer(m_currentGame);
        // The game row is saved before OnChangePlayer fires, so a listener that reads it back sees
        // the new turn.
        m_currentGame.CurrentUserOrder = next.Order;
        DatabaseManager.singleton.UpdateGame(m_currentGame);
        OnChangePlayer?.Invoke(next);
    }

    void OnSurrendered(string id)
    {
        var ai = ais.Find(a => a.id == id);
        ai.UnregistrateHandlers();
        ais.Remove(ai);
        var row = DatabaseManager.singleton.FindPlayerById(m_currentGame, id);
        row.IsLose = true;
        DatabaseManager.singleton.UpdatePlayer(row);
        Debug.Log(ai.name + ": gives up");

        // With one live player left, the game stops instead of passing the turn.
        if (DatabaseManager.singleton.GetLivePlayersCount(m_currentGame) == 1)
        {
            Debug.Log("Winner: " + DatabaseManager.singleton.FindWinnerGamePlayer(m_currentGame).Name);
            m_currentGame.IsStarted = false;
            DatabaseManager.singleton.UpdateGame(m_currentGame);
        }
        else
        {
            NextTurn();
        }
    }
}
