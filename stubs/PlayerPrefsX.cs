// A small working replacement of the community PlayerPrefsX script: bools and int arrays kept in
// PlayerPrefs (a bool as the int 1 or 0, an array as its numbers joined by commas).
using System;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool GetBool(string key, bool defaultValue) =>
        PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) == 1 : defaultValue;

    public static bool SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
        return true;
    }

    /// <summary>A missing key reads as an empty array.</summary>
    public static int[] GetIntArray(string key)
    {
        string s = PlayerPrefs.GetString(key, "");
        return s.Length == 0 ? new int[0] : s.Split(',').Select(int.Parse).ToArray();
    }

    public static bool SetIntArray(string key, int[] intArray)
    {
        PlayerPrefs.SetString(key, string.Join(",", intArray));
        return true;
    }
}
