/*
 * Maps category names to indexes, and any name not present falls back to 0, the same index as
 * "Free".
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GlobalSettings
{
    public static Dictionary<string, int> Categories = new Dictionary<string, int>
    {
        {"Free", 0},
 	    {"ölkə", 1}
    };

    public static int GetCategoryByText(string text)
    {
        try
        {
            // Single throws when no key matches, and the catch turns that into 0.
            return Categories.Single(c => c.Key.Equals(text)).Value;
        }
        catch
        {
            return 0;
        }
    }
}
