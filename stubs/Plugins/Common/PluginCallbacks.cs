// Shared by the plugin stand-ins: delivers native-plugin callbacks on the main thread at the next frame, as the real plugins' messages arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PluginCallbacks : MonoBehaviour
{
    static readonly Queue<Action> pending = new Queue<Action>();
    static PluginCallbacks pump;

    public static void Post(Action callback)
    {
        if (pump == null)
        {
            // A pump gone with the world it served takes that world's callbacks along.
            lock (pending) pending.Clear();
            var go = new GameObject("PluginCallbacks");
            DontDestroyOnLoad(go);
            pump = go.AddComponent<PluginCallbacks>();
        }
        lock (pending) pending.Enqueue(callback);
    }

    void Update()
    {
        Action[] due;
        lock (pending)
        {
            due = pending.ToArray();
            pending.Clear();
        }
        foreach (var callback in due) callback();
    }
}
