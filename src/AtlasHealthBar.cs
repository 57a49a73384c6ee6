/*
 * Shows health by offsetting this renderer's texture through an atlas in whole tiling steps.
 */
using UnityEngine;

public class AtlasHealthBar : MonoBehaviour
{
	public Vector2 tiling;
	
	private Material healthBar;

	private float percent=1;
	private Vector2 offset = new Vector2(1, 1);
	
	void Start () 
	{
		healthBar = renderer.material;
		setHealthPercent(1);
		
	}

	public void setHealthPercent(float percents) 
	{
		float step=1/tiling.y;
		// With tiling.y 0.25, 0.6 snaps to 0.5 and offset.y 0.25; results under one step change
		// nothing.
		percent = Mathf.Round(Mathf.Clamp(percents, 0, 1)*step)/step;
		offset.y = percent - tiling.y; 
		
		if (healthBar && percent >= tiling.y) 
		{
			healthBar.SetTextureOffset("_MainTex", offset);
			healthBar.SetTextureScale("_MainTex", tiling);
		}
	}
}
