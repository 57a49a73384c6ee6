/*
 * Key-value storage contract with a save overload for each of int, float, string and bool, each
 * paired with a typed loader for the same key.
 */
using System;

public interface IDataSaver
{
    void savePropery(String key, int value);

    void savePropery(String key, float value);

    void savePropery(String key, string value);

    void savePropery(String key, bool value);

    int loadIntPropery(String key);

    float loadFloatPropery(String key);

    string loadStringPropery(String key);

    bool loadBoolPropery(String key);
}
