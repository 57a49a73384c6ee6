/*
 * Plays the Animator state named after ClipToPlay, cross-fading over 0.5 when Blend is set.
 */
using System;
using UnityEngine;

[Serializable]
public class ComicAnimationPair
{
    public Animator AnimationRoot;
    public AnimationClip ClipToPlay;
    public bool Blend;

    public void Play()
    {
        if (Blend)
            AnimationRoot.CrossFade(ClipToPlay.name, 0.5f);
        else
            AnimationRoot.Play(ClipToPlay.name);
    }
}
