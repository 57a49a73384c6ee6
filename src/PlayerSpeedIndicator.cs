/*
 * Draws the player ship's rigidbody speed, looked up once at Start; nothing is drawn if none was
 * found.
 */
using UnityEngine;

public class PlayerSpeedIndicator : MonoBehaviour
{
	private Rigidbody rigidbody;
	// Use this for initialization
	void Start () 
	{
		this.rigidbody = GameManager.Instance.CurrentModel.RaceRules.Player.rigidbody;
	}
	
	void OnGUI()
	{
		if(rigidbody != null)
		{
			GUI.Label(new Rect(10, 10, 400 , 100),"Player Speed: " + rigidbody.velocity.magnitude);
		}
	}
}
