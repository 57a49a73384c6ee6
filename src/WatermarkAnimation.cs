/*
 * Shows a UI widget after a delay for a set time by toggling its alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WatermarkAnimation : MonoBehaviour
{
    public UIWidget widget;
    public float startTime;
    public float endTime;


    void Start()
    {
        widget.alpha = 0;

    }

    public void start()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(showing());
        }
    }

    /// <summary>
    /// endTime is a duration: startTime 1, endTime 3 shows it from 1 to 4 seconds.
    /// </summary>
    IEnumerator showing()
    {
        yield return new WaitForSeconds(startTime);
        widget.alpha = 1;
        yield return new WaitForSeconds(endTime);
        widget.alpha = 0;
    }

    public void stop()
    {
        widget.alpha = 0;
    }
}
