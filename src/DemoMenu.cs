/*
 * Plays a full-screen movie in a loop for demo mode and leaves for the demo level when any key or
 * touch is detected. Update checks for input every frame, and the coroutine checks again after
 * each movie play.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(GUITexture))]
[RequireComponent(typeof(AudioSource))]
public class DemoMenu : MonoBehaviour
{
    private GUITexture videoGUItex;
    private AudioSource movieAS;
    
    // path in streaming assets
    public string PathToMovieInStreamingAssets = string.Empty;

    void Awake ()
    {
  
    }
    
    void Start()
    {
        StartCoroutine(LoopMovie());
    }
    
    void Update()
    {
        // Returns early when there is no key and no touch.
        if (!Input.anyKey && Input.touches.Length == 0) { return; }
        
        GameManager.Instance.singlePlayer.DemoModel.loadLevel();
        
    }
    
    public IEnumerator LoopMovie()
    {
        while (true)
        {
            // An empty path skips playback, so the loop then only polls for input once per frame.
            if (!string.IsNullOrEmpty(PathToMovieInStreamingAssets))
            {
                Handheld.PlayFullScreenMovie(PathToMovieInStreamingAssets, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            }
            if (Input.anyKey || Input.touches.Length != 0) { 
                
                GameManager.Instance.singlePlayer.DemoModel.loadLevel();
                // Ends the coroutine once the level load has been requested.
                break; 
            }
            
            yield return null;
        }
    }
}
