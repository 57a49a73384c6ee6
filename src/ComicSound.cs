/*
 * Inspector data for one comic sound: clip, timing, volume, looping.
 */
using System;
using UnityEngine;

[Serializable]
public class ComicSound
{
    public AudioClip Clip;
    public float Delay;
    public bool StopOnSkip;
    public float VolumeMulti = 1.0f;
    public bool Loop;
}
