/*
 * Static typed wrappers over Unity PlayerPrefs, with bools stored as the ints 1 and 0.
 */
using UnityEngine;
using System;

public class PreferencesWrapper
{
    public static void savePropery(String key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    public static void savePropery(String key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }
    public static void savePropery(String key, String value)
    {
        PlayerPrefs.SetString(key, value);
    }
    public static void savePropery(String key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// For a missing key PlayerPrefs returns 0, which cannot be told apart from a stored 0; the
    /// overloads that take defaultValue check HasKey first.
    /// </summary>
    public static int loadIntPropery(String key)
    {
        return PlayerPrefs.GetInt(key);

    }
    public static int loadIntPropery(String key, int defaultValue)
    {
        return PlayerPrefs.HasKey(key)? PlayerPrefs.GetInt(key) : defaultValue;

    }
    public static float loadFloatPropery(String key)
    {
        return PlayerPrefs.GetFloat(key);

    }
    public static float loadFloatPropery(String key, float defaultValue)
    {
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : defaultValue;

    }
    public static String loadStringPropery(String key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static bool loadBoolPropery(String key)
    {
        // Only a stored 1 reads as true. A missing key, 0 or any other int reads as false.
        return PlayerPrefs.GetInt(key) == 1 ? true : false;
    }
    public static bool loadBoolPropery(String key, bool defaultValue)
    {
        return PlayerPrefs.HasKey(key) ? loadBoolPropery(key) :defaultValue;
    }
}
