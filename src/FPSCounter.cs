/*
 * Shows frames per second on screen, averaged over each updateInterval seconds.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
	public float updateInterval = 0.5f;
	private float accum = 0;
	private int frames = 0;
	private float timeleft;
	private float fps;
	
	void OnGUI()
	{  
		GUI.Label(new Rect( 10, 80, 400 , 200 ),"FPS: " + fps);
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Adds this frame's rate, e.g. deltaTime 0.02 at timeScale 1 adds 50.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			fps = accum / frames;

			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
