/*
 * Animates a sprite sheet grid by moving the texture offset at _fps frames per second since level
 * load, shifted by off frames.
 */
using UnityEngine;

public class SpriteSheet_random : MonoBehaviour {
	public int off = 0;
    public int _uvTieX = 1;
    public int _uvTieY = 1;
    public int _fps = 10;
	
	private Vector2 _size;
	private Renderer _myRenderer;
	private int _lastIndex = -1;
 
	// Use this for initialization
	void Start()
	{
		_size = new Vector2(1.0f/_uvTieX,1.0f/_uvTieY);
		_myRenderer = renderer;
		if(_myRenderer==null)
		{
			enabled =false;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		int index = (int)(Time.timeSinceLevelLoad*_fps)+off;
		index = index % (_uvTieX*_uvTieY);
	
		if(index!=_lastIndex)
		{
			int ix = index%_uvTieX;
			int iy = index/_uvTieX;
			
			// Frames run left to right from the top row: a 4x2 grid gives a tile size of (0.25,
			// 0.5), and frame 5 is column 1, row 1, at offset (0.25, 0).
			Vector2 offset = new Vector2(ix*_size.x,1.0f-_size.y-iy*_size.y);
	
			
			_myRenderer.material.SetTextureOffset("_MainTex",offset);
			_myRenderer.material.SetTextureScale("_MainTex",_size);
			_lastIndex = index;
		}
	}
}
