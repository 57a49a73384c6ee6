/*
 * Defines one typed key-value store contract with two backends. LocalDataSaver forwards each call
 * to PreferencesWrapper, which wraps device PlayerPrefs. RemoteDataSaver keeps everything as
 * strings on the logged-in user of GameManager.Instance.server. Its typed saves convert values
 * with ToString and its typed loads parse the string back, so every remote call passes through the
 * string overloads, which check the connection and the login first.
 */
using UnityEngine;
using System;

/// <summary>
/// When nothing usable is stored, loads return defaults rather than failing: 0, 0f, an empty string
/// or false.
/// </summary>
public interface IDataSaver
{
    void savePropery(String key, int value);
    void savePropery(String key, float value);
    void savePropery(String key, String value);
    void savePropery(String key, bool value);
    int loadIntPropery(String key);
    float loadFloatPropery(String key);
    String loadStringPropery(String key);
    bool loadBoolPropery(String key);
}

public class LocalDataSaver : IDataSaver
{
    public void savePropery(String key, int value)
    {
        PreferencesWrapper.savePropery(key, value);
    }
    public void savePropery(String key, float value)
    {
        PreferencesWrapper.savePropery(key, value);
    }
    public void savePropery(String key, String value)
    {
        PreferencesWrapper.savePropery(key, value);
    }
    public void savePropery(String key, bool value)
    {
        PreferencesWrapper.savePropery(key, value);
    }

    public int loadIntPropery(String key)
    {
        return PreferencesWrapper.loadIntPropery(key);
    }
    public float loadFloatPropery(String key)
    {
        return PreferencesWrapper.loadFloatPropery(key);
    }
    public String loadStringPropery(String key)
    {
        return PreferencesWrapper.loadStringPropery(key);
    }
    public bool loadBoolPropery(String key)
    {
        return PreferencesWrapper.loadBoolPropery(key);
    }
}

public class RemoteDataSaver : IDataSaver
{
    public void savePropery(String key, int value)
    {
        this.savePropery(key, value.ToString());
    }
    public void savePropery(String key, float value)
    {
        this.savePropery(key, value.ToString());
    }
    /// <summary>
    /// The save is silently dropped when the server is not connected or the user is not logged in;
    /// nothing is kept for a later retry.
    /// </summary>
    public void savePropery(String key, String value)
    {
        if (GameManager.Instance.server.IsConnected == false)
        {
            return;
        }
        if (GameManager.Instance.server.User.IsLoggedIn == false)
        {
            return;
        }
        GameManager.Instance.server.User.SaveProperty(key, value);
    }
    public void savePropery(String key, bool value)
    {
        this.savePropery(key, value.ToString());
    }

    /// <summary>
    /// An offline or logged-out state yields an empty string, which fails to parse and returns 0.
    /// For example, a stored "42" gives 42, and a stored "abc" gives 0.
    /// </summary>
    public int loadIntPropery(String key)
    {
        int result;
        if (int.TryParse(loadStringPropery(key), out result))
        {
            return result;
        }
        return 0;
    }
    public float loadFloatPropery(String key)
    {
        float result;
        if (float.TryParse(loadStringPropery(key), out result))
        {
            return result;
        }
        return 0f;
    }
    /// <summary>
    /// There is no caching here, so each typed load calls GetProperty again.
    /// </summary>
    public String loadStringPropery(String key)
    {
        if (GameManager.Instance.server.IsConnected == false)
        {
            return String.Empty;
        }
        if (GameManager.Instance.server.User.IsLoggedIn == false)
        {
            return (String.Empty);
        }

        String result = GameManager.Instance.server.User.GetProperty(key);

        return result;
    }
    /// <summary>
    /// bool.ToString writes "True" or "False", which bool.TryParse accepts; any other string gives
    /// false.
    /// </summary>
    public bool loadBoolPropery(String key)
    {
        bool result;
        if (bool.TryParse(loadStringPropery(key), out result))
        {
            return result;
        }
        return false;
    }
}
