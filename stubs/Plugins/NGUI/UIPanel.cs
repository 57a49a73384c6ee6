// Stand-in for NGUI's UIPanel (widget container with clipping), written for this project's callers.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;

    // The widgets below are gathered on every call, so there is no cached list to rebuild.
    public void SetAlphaRecursive(float alpha, bool rebuildList = false)
    {
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.alpha = alpha;
    }
}
