using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
	private Camera _camera;
	
	// Use this for initialization
	void Start () 
	{
		_camera = Camera.main;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Camera.main may be missing at first, so it is looked up again each frame until found.
		if(_camera == null)
		{
			_camera = Camera.main;
			if(_camera == null)
			{
				return;
			}
		}
		transform.LookAt(_camera.transform);
	}
}
