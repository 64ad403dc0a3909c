/*
 * Wraps one SimpleSQL database file as a scene component, giving typed queries over words, games
 * and game players. Insert stores the new row id in LastInsertId, so callers read GetLastInsertId
 * right after their own insert. Deleting a word first saves a copy as a CWordSchema, tagged with
 * the current game's language, into the shared DatabaseManager.singleton.dataService.
 * RestoreUsedWords later puts each saved copy back into the word database picked by language and
 * first character, then empties the backup table. Equality and hashing use a GUID drawn per
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleSQL;

public class DataService : UnityEngine.MonoBehaviour
{


    public SimpleSQLManager dbManager;
    /// <summary>
    /// Overwritten by every Insert on this instance, so it holds only the id of the most recent
    /// insert.
    /// </summary>
    long LastInsertId;

    GameManager m_gameManager;
    /// <summary>
    /// Found by scene search on first use and cached; the search runs again while no GameManager
    /// has been found.
    /// </summary>
    GameManager gameManager
    {
        get
        {
            // FindObjectOfType is a scene-wide search, so caching avoids repeating it on every
            // access.
            if (m_gameManager == null)
                m_gameManager = FindObjectOfType<GameManager>();

            return m_gameManager;
        }
    }

    /// <summary>
    /// Each instance draws its own GUID, so two services are equal only when they share this ID.
    /// </summary>
    string _ID = Guid.NewGuid().ToString();
    public string ID { get { return _ID; } }

    public override bool Equals(object obj)
    {
        // A null or a non-DataService argument compares unequal.
        return (obj as DataService == null) ? false : (obj as DataService).ID.Equals(ID);
    }
    public override int GetHashCode()
    {
        return ID.GetHashCode();
    }

    public void Insert(object o)
    {
        dbManager.Insert(o, out LastInsertId);
    }
    public void AddUsedWord(WordSchema w)
    {
        // The language comes from the game in progress, so a current game must exist when a word
        // is saved.
        var word = new CWordSchema(w, gameManager.GetCurrentGame.Lang);
        Insert(word);
    }
    public void RestoreUsedWords()
    {

        var query = dbManager.Query<CWordSchema>("SELECT * from CWordSchema;");
        UnityEngine.Debug.LogWarning("RestoreUsedWords" + query.Count);

        foreach (var item in query)
        {
            UnityEngine.Debug.LogWarning("Restore Word " + item.Text + " " + item.Lang);
            // The target database is keyed by the character code of First's first character, e.g.
            // 'A' gives 65, together with the saved language.
            DatabaseManager.singleton.GetWordService(item.Lang, (int)item.First[0]).Insert(item.GetWord());

            UnityEngine.Debug.Log("Restore Word " + item.Text + " " + item.First + " " + (int)item.First[0] + " " + DatabaseManager.singleton.GetWordService(item.Lang, (int)item.First[0]).gameObject.name);
        }
        // Clearing the backup only after every row has been reinserted means each saved word is
        // restored once.
        dbManager.Execute("DELETE FROM " + "CWordSchema");
    }

    public void Delete(WordSchema o)
    {
        // The backup goes to the shared game-state service, not to this word database, so it
        // survives this file's deletion and RestoreUsedWords can find it.
        DatabaseManager.singleton.dataService.AddUsedWord(o);
        dbManager.Delete(o);
    }

    void OnDestroy()
    {
        dbManager.Close();
        dbManager.Dispose();
    }

    public WordSchema GetWord(int id)
    {
        bool error;
        return dbManager.QueryFirstRecord<WordSchema>(out error, "SELECT  *  FROM  WordSchema" + "  WHERE Id = ?;", id);
    }
    public WordSchema GetWord(string word)
    {
        bool error;
        return dbManager.QueryFirstRecord<WordSchema>(out error, "SELECT  *  FROM  WordSchema" + "  WHERE Text = ?;", word);
    }
    public WordSchema GetWord(GameSchema game)
    {
        bool error;
        // ORDER BY RANDOM() LIMIT 1 draws one random word from the game's category.
        return dbManager.QueryFirstRecord<WordSchema>(out error, "select * from WordSchema" + " where WordSchema.Category =? ORDER BY RANDOM() LIMIT 1;", game.Category);
    }
    public long GetLastInsertId()
    {
        return LastInsertId;
    }

    public void LeavePlayer(PlayerModel player, int gameId)
    {
        // Only the row that matches both the game and the player is removed.
        dbManager.Query<object>("delete from GamePlayersSchema where GamePlayersSchema.GameId = ? and GamePlayersSchema.PlayerId = ?;", gameId, player.id);
    }

    public List<GamePlayersSchema> GetPlayers(int gameId)
    {
        return dbManager.Query<GamePlayersSchema>("SELECT  *  FROM  GamePlayersSchema" + "  WHERE  GameId = " + gameId + ";");
    }
    public void _Update(object o)
    {
        dbManager.UpdateTable(o);
    }
    public void Delete(object o)
    {
        dbManager.Delete(o);
    }
    public List<GamePlayersSchema> GetLivePlayersCount(GameSchema currentGame)
    {
        // Returns the rows of players who have not lost (IsLose = 0); callers count them or pick
        // from them.
        return dbManager.Query<GamePlayersSchema>("SELECT  *  FROM  GamePlayersSchema" + "  WHERE  GameId =?" + "  and IsLose = 0;", currentGame.Id);
    }

    public GamePlayersSchema FindPlayerByOrder(GameSchema game, int order)
    {
        bool error;
        // Order is quoted with backticks because ORDER is an SQL keyword.
        return dbManager.QueryFirstRecord<GamePlayersSchema>(out error, "SELECT  *  FROM  GamePlayersSchema" + "  WHERE GameId=?" + "  and `Order`=? ;", game.Id, order);
    }
    public GamePlayersSchema FindPlayerById(GameSchema game, string id)
    {
        bool error;
        return dbManager.QueryFirstRecord<GamePlayersSchema>(out error, "SELECT  *  FROM  GamePlayersSchema" + "  WHERE GameId=? and PlayerId=?;", game.Id, id);
    }
    public GameSchema GetGame(int id)
    {
        bool error;
        return dbManager.QueryFirstRecord<GameSchema>(out error, "SELECT  *  FROM  GameSchema" + "  WHERE Id=? ;", id);
    }

    public void CreateTable<T>()
    {
        dbManager.CreateTable<T>();
    }



}
