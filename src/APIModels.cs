/*
 * Plain request and reply classes with public fields. [Serializable] and public fields let
 * JsonUtility fill the reply classes from the server's JSON, matching each field by its exact
 * name.
 */
using System;

// What API sends to the game server and reads back from it.

[Serializable]
public class CreateGameRequest
{
    public string userId;
    public string language;
    public string categotyName;
    public int durationIndex;
    public int difficultyIndex;
    public bool isOpen;
}

[Serializable]
public class CheckGameEventRequest
{
    public string userId;
    public int remoteGameId;
}

[Serializable]
public class MoveRequest
{
    public string playerId;
    public string word;
    public int wordId;
    public int remoteGameId;
}

[Serializable]
public class TransitionRequest
{
    public string playerId;
    public int timeStap;
}

[Serializable]
public class CreateGameResponce
{
    public int remoteGameId;
}

[Serializable]
public class MoveResponce
{
    public bool success;
    public string message;
    public int nextOrder;
}

[Serializable]
public class CheckGameEventResponce
{
    /// <summary>
    /// Each entry pairs a player id with a turn place, the shape GameOrder gives.
    /// </summary>
    public GameOrder[] orders;
}

[Serializable]
public class GetWordsResponce
{
    public WordsResponce[] words;
}

[Serializable]
public class WordsResponce
{
    /// <summary>
    /// These are capitalised, unlike the other reply fields, so the JSON keys must be Text, First
    /// and Category to fill them.
    /// </summary>
    public string Text;
    public string First;
    public string Category;
}

[Serializable]
public class GetCategoriesResponce
{
    public CategoriesResponce[] categories;
}

[Serializable]
public class CategoriesResponce
{
    public string name;
}
