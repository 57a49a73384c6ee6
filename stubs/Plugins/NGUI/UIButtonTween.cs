// Stand-in for NGUI's UIButtonTween (a click plays the tweens of a target), written for this project's callers.
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;

    void OnClick()
    {
        if (enabled) Play(true);
    }

    // The target is activated, then its tweens of this group play.
    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        NGUITools.SetActive(go, true);
        foreach (UITweener tw in go.GetComponentsInChildren<UITweener>())
            if (tw.tweenGroup == tweenGroup) tw.Play(forward);
    }
}
