/*
 * Base for effects that are started and polled for whether running.
 */
using UnityEngine;


public abstract class AEffect : MonoBehaviour
{   
    public abstract void play();

    public abstract bool isPlaying();
}
