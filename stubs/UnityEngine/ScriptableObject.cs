// Stand-in for the Unity engine's ScriptableObject (UnityEngine), written for this project's callers.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        // setup runs before Awake/OnEnable, as a saved asset's values are in place when it loads.
        internal static ScriptableObject Create(Type type, Action<ScriptableObject> setup)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            ObjectCloner.FillSerializedDefaults(so);
            if (setup != null) setup(so);
            Engine.scriptables.Add(so);
            Engine.Call(so, "Awake");
            if (!so.destroyed) Engine.Call(so, "OnEnable");
            return so;
        }
    }
}
