using System;
using System.Collections.Generic;

[Serializable]
public class GameSettings
{
    public string lang;
    public int minAIMoveTime;
    public int maxAIMoveTime;
    public int minAIMoveCount;
    public int maxAIMoveCount;
    public Dictionary<string, int> wordVersions = new Dictionary<string, int>();
    public Dictionary<string, int> categoryVersions = new Dictionary<string, int>();

    /// <summary>
    /// The version of the words held for the language, 0 when none is held.
    /// </summary>
    public int GetWordVersions(string lang)
    {
        int version;
        return wordVersions.TryGetValue(lang, out version) ? version : 0;
    }

    public int GetCategoryVersions(string lang)
    {
        int version;
        return categoryVersions.TryGetValue(lang, out version) ? version : 0;
    }
}
