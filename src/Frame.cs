/*
 * Describes one comic frame and plays it as a coroutine in three phases: show animations and
 * sounds, a stay phase, and a hide phase. The stay phase waits for a skip or, with Autochange, for
 * TimeOfAutoChange seconds. Skip only works when Skipable is set, and it also stops stay sounds
 * marked StopOnSkip. All sounds are played through the Comic passed to Show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Frame {
    public float TimeOfAutoChange = 1.0f;

    public bool Skipable;

    public ComicAnimationPair[] OnShowAnimations;
    public ComicAnimationPair[] OnStayAnimations;
    public ComicAnimationPair[] OnHideAnimations;

    public ComicSound[] OnShowSounds;
    public ComicSound[] OnStaySounds;
    public ComicSound[] OnHideSounds;

    public bool Autochange;
    public bool WaitForFrameToHide;

    private bool _skipped;

    public IEnumerator Show(Comic comic)
    {
        Debug.Log("Showing");
        PlaySounds(comic, OnShowSounds);
        // Show waits for the longest show animation before starting the stay phase.
        var timeOfShow = PlayAnimations(OnShowAnimations);
        Debug.Log(string.Format("czekam...(onshow: {0})", timeOfShow));
        yield return new WaitForSeconds(timeOfShow);
        Debug.Log("continue...");
        PlayAnimations(OnStayAnimations);
        var stopableSources = PlaySounds(comic, OnStaySounds);
        if (Autochange)
        {
            float startTime = Time.timeSinceLevelLoad;
            
            // Polls every 0.1 seconds, so the change can come up to about 0.1 seconds late; with
            // TimeOfAutoChange 1 the loop exits at the first poll after one second.
            while (!_skipped && TimeOfAutoChange > Time.timeSinceLevelLoad - startTime)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            while (!_skipped)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        // Stay sounds are stopped only after a skip; after an auto change they keep playing.
        if (_skipped)
        {
            foreach (var audioSource in stopableSources)
            {
                audioSource.Stop();    
            }
        }
            
        PlaySounds(comic, OnHideSounds);
        // Only with WaitForFrameToHide does Show wait for the longest hide animation before it
        // ends.
        if (WaitForFrameToHide)
        {
            timeOfShow = PlayAnimations(OnHideAnimations);
            Debug.Log(string.Format("czekam...(onhide: {0})", timeOfShow));
            yield return new WaitForSeconds(timeOfShow);
            Debug.Log("continue...");
        }
        else
        {
            PlayAnimations(OnHideAnimations);
        }
    }
    /// <summary>
    /// Returns only the sources whose sound has StopOnSkip, so that Show can stop them on a skip.
    /// </summary>
    private List<AudioSource> PlaySounds(Comic comic, ComicSound[] sounds)
    {
        var result = new List<AudioSource>();

        foreach (var sound in sounds)
        {
            var source = comic.PlaySound(sound.Clip, sound.Delay, sound.VolumeMulti, sound.Loop);
            if(sound.StopOnSkip)
                result.Add( source );
        }

        return result;
    }

    public void Skip()
    {
        if (Skipable)
        {
            _skipped = true;
        }
    }

    float PlayAnimations(ComicAnimationPair[] onShowAnimations)
    {
        if (onShowAnimations.Length == 0)
        {
            return 0;
        }

        for (int i = 0; i < onShowAnimations.Length; i++)
        {
            onShowAnimations[i].Play();
        }
        // Sorting ascending by clip length and taking the last element gives the longest; e.g.
        // lengths 0.5, 2 and 1 give 2.
        var maxLenght = onShowAnimations.OrderBy(pair => pair.ClipToPlay.length).ElementAt(onShowAnimations.Length - 1);
        return maxLenght.ClipToPlay.length;
    }
}
