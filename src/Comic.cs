/*
 * Plays comic frames one after another in a coroutine, and each frame's Show coroutine finishes
 * before the next one starts. While playing, any touch or key press skips the current frame. After
 * the last frame, music is refreshed and ComicEnded fires. Start subscribes a handler that calls
 * UseIt on the ComicSurvival found in the scene. Frames ask for audio through PlaySound, which
 * reuses idle AudioSources on this object before it adds new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Comic : MonoBehaviour
{
    public bool Autoplay = true;
    public Frame[] ComicFrames;

    private List<AudioSource> _sources = new List<AudioSource>();
    private int _currentFrameIndex;
    private bool _isPlaying;

    #region public properties

    public event Action ComicEnded;

    #endregion
    protected virtual void OnComicEnded()
    {
        Action handler = ComicEnded;
        if (handler != null) handler();
    }

    #region unity methods

	void Start ()
	{
	    ComicEnded += HandleComicEnded;
        if(Autoplay)
            PlayComic();
	}

    private void OnLevelWasLoaded(int index)
    {
        // After a scene load, clears the temporary mute and reapplies the saved sound volume to
        // the music player.
        GameManager.Instance.settings.IsSoundTemporaryMuted = false;
        if (null != MusicPlayer.Instance)
        {
            MusicPlayer.Instance.soundVolume(GameManager.Instance.settings.soundVolume);
        }
    }

    private void HandleComicEnded()
    {
        ComicSurvival comic = FindObjectOfType<ComicSurvival>();
        comic.UseIt();
        GC.Collect();
    }

    public void PlayComic()
    {
        if (MusicPlayer.Instance != null)
            MusicPlayer.Instance.Stop();
        Debug.Log("staring comic");
        _isPlaying = true;
        StartCoroutine(PlayAllFrames());
    }

    IEnumerator PlayAllFrames()
    {
        for (int i = 0; i < ComicFrames.Length; i++)
        {
            _currentFrameIndex = i;
            Debug.Log("staring frame " + i);
            // Waiting on the nested coroutine keeps frames in order, and _currentFrameIndex marks
            // the frame that Skip targets.
            yield return StartCoroutine(ComicFrames[i].Show(this));
        }
        if(MusicPlayer.Instance != null)
            MusicPlayer.Instance.Refresh();
        OnComicEnded();
    }

    public void Skip()
    {
        ComicFrames[_currentFrameIndex].Skip();
    }

    void Update()
    {
        if (_isPlaying)
        {
            // Input.anyKey stays true while a key is held, so Skip runs every frame until the key
            // is released.
            if (Input.touches.Length > 0 || Input.anyKey)
            {
                Skip();
            }
        }
    }

    #endregion


    public AudioSource PlaySound(AudioClip clip, float delay = 0.0f, float soundMultip = 1.0f, bool loop=false)
    {
        AudioSource source = FindInactiveAudioSource();
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            _sources.Add(source);
        }

        source.loop = loop;
        source.clip = clip;

        if (GameManager.Instance == null || GameManager.Instance.settings == null)
        {
            source.volume = soundMultip;
        }
        else
        {
            source.volume = GameManager.Instance.settings.soundVolume * soundMultip;
        }

        // A delay under 0.01 seconds in either sign plays at once; for example, 0.005 plays now
        // and 0.5 uses PlayDelayed.
        if (Math.Abs(delay) < 0.01f)
        {
            source.Play();
        }
        else
        {
            source.PlayDelayed(delay);
        }
        return source;
    }

    private AudioSource FindInactiveAudioSource()
    {
        return _sources.FirstOrDefault(source => !source.isPlaying);
    }
}
