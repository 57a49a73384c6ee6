// Stand-in for NGUI's UIButtonTween (a click plays the tweens of a target), written for this project's callers.
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
    public GameObject tweenTarget;

    void OnClick()
    {
        if (enabled) Play(true);
    }

    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        NGUITools.SetActive(go, true);
        foreach (UITweener tw in go.GetComponentsInChildren<UITweener>())
            if (tw.tweenGroup == 0) tw.Play(forward);
    }
}
