/*
 * Plays one camera's animation with that camera enabled and reports through two events. The break
 * event fires on each frame the player gives interrupt input, and the end event fires when the
 * animation finishes or stop is called.
 */
using System.Collections;
using UnityEngine;

public class CameraAnimation : MonoBehaviour
{
    public delegate void AnimationEndPlayHandler(CameraAnimation ca);
    public AnimationEndPlayHandler OnEndPlayAnimationEvent;

    public delegate void AnimationBreakHandler(CameraAnimation ca);
    public AnimationBreakHandler OnBreakAnimationEvent;

    private KeyCode key;
   
    public KeyCode PcControllerInterruptKey=KeyCode.JoystickButton0;
    public KeyCode IPhoneControllerInterruptKey = KeyCode.JoystickButton14;
    public KeyCode MacControllerInterruptKey = KeyCode.JoystickButton16;
    

    /// <summary>
    /// Only for the WorldPaid deploy type is an interrupt key chosen by platform; otherwise key
    /// keeps its default value.
    /// </summary>
    private void Awake()
    {
        if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                key = IPhoneControllerInterruptKey;
            }
            else if (Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.WindowsPlayer)
            {
                key = PcControllerInterruptKey;
            }
            else if (Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                key=MacControllerInterruptKey;
            }
        }
    }

    public void play()
    {
        camera.enabled = true;
        animation.Play();
        StartCoroutine(isAnimationPlaying());
    }
    /// <summary>
    /// Stopping all coroutines first ends the input poll; the end event then lets a sequence
    /// advance.
    /// </summary>
    public void stop()
    {
        StopAllCoroutines();
        animation.Stop();
        camera.enabled = false;
        if (OnEndPlayAnimationEvent != null)
        {
            OnEndPlayAnimationEvent(this);
        }
    }


    private IEnumerator isAnimationPlaying()
    {

        while (animation.isPlaying)
        {
            // Input does not stop the animation here; listeners decide, and a held touch or mouse
            // button raises the event on every frame.
            if ((Input.touches.Length>0 || Input.GetMouseButton(0) || Input.GetKeyUp(key)) )
            {
                if (OnBreakAnimationEvent != null)
                {
                    OnBreakAnimationEvent(this);
                }
            }
            yield return null;
        }
        stop();

    }




}
