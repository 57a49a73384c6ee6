// Stand-in for NGUI's NGUITools helpers, written for this project's callers.
using UnityEngine;

public static class NGUITools
{
    public static float soundVolume = 1f;

    // The clone keeps the prefab's own local position, rotation and scale under its new parent.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform, p = prefab.transform;
            t.parent = parent.transform;
            t.localPosition = p.localPosition;
            t.localRotation = p.localRotation;
            t.localScale = p.localScale;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }
}
