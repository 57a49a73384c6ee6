/*
 * Plays a list of camera animations one after another, optionally looping, and shows watermark
 * overlays alongside. register must come before playSequence, since the hooked end events are what
 * advance index. OnEndPlaySequenceEvent fires when the last animation ends without looping or when
 * the list is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class CutsceneSequence
{
    public delegate void SequenceEndPlayHandler();
    public SequenceEndPlayHandler OnEndPlaySequenceEvent;

    public CameraAnimation[] animations;
    public WatermarkAnimation[] watermarks;
    public bool isLooped;
    public bool ignoreBreakInput;

    /// <summary>
    /// Position of the animation now playing; equals animations.Length once the sequence has ended.
    /// </summary>
    private int index;


    public void register()
    {
        foreach (CameraAnimation ca in animations)
        {
            ca.OnEndPlayAnimationEvent += animationStopped;
            ca.OnBreakAnimationEvent += breakInput;
        }

        // Watermarks are skipped after a completed race.
        if (!GameManager.Instance.CurrentModel.RaceRules.Player.Stats.IsRaceCompleted)
        {
            foreach (WatermarkAnimation wa in watermarks)
            {
                wa.start();
            }
        }
    }

    public void unregister()
    {
        foreach (CameraAnimation ca in animations)
        {
            ca.OnEndPlayAnimationEvent -= animationStopped;
            ca.OnBreakAnimationEvent -= breakInput;
        }
    }

    public void playSequence()
    {
        if (animations.Length <= 0)
        {
            foreach (WatermarkAnimation wa in watermarks)
            {
                wa.stop();
            }
            if (OnEndPlaySequenceEvent != null)
            {
                OnEndPlaySequenceEvent();
            }
        }
        else
        {
            index = 0;
            animations[index].play();
        }

        
    }

    public void stopSequence()
    {
        // Setting index to the last slot before stopping makes the synchronous end event push it
        // past the end: with 3 animations and index 1, index becomes 2, then 3, and the sequence
        // ends.
        isLooped = false;

        if (index < animations.Length)
        {
            int current = index;
            index = animations.Length - 1;
            animations[current].stop();
        }
    }
    

    private void animationStopped(CameraAnimation ca)
    {
        index++;
        if (index >= animations.Length)
        {
            if (isLooped)
            {
                // Looping restarts from the first animation; watermarks keep running.
                playSequence();
            }
            else
            {
                foreach (WatermarkAnimation wa in watermarks)
                {
                    wa.stop();
                }
                if (OnEndPlaySequenceEvent != null)
                {
                    OnEndPlaySequenceEvent();
                }
            }
        }
        else
        {
            animations[index].play();
        }
    }

    private void breakInput(CameraAnimation ca)
    {
        if (!ignoreBreakInput)
        {
            stopSequence();
        }
    }

   









}
