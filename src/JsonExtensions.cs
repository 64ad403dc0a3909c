using System;
using UnityEngine;

public static class JsonExtensions
{
    /// <summary>
    /// Parses the JSON text with JsonUtility and hands the object to the callback.
    /// </summary>
    public static void FromJSON<T>(this string json, Action<T> callback)
    {
        callback(JsonUtility.FromJson<T>(json));
    }
}
