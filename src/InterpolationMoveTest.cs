/*
 * Loops an object through a list of waypoints: every TIME_STEP seconds it snaps to the current
 * point and rotation, advances the index (wrapping to 0 after the last), then moves toward the
 * next one.
 */
using UnityEngine;

public class InterpolationMoveTest : MonoBehaviour {
	
	public static float TIME_STEP = 1.0f;
	public Interpolation[] interpolations;
	private int index;
	private float time;
	private Vector3 moveVector;
	private Vector3 rotationVector;
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;
		
		if(time >= TIME_STEP) {
			time = 0;
			transform.position = interpolations[index].point;
			transform.rotation = Quaternion.Euler(interpolations[index].rotation);
			if(index >= interpolations.Length - 1) {
				index = 0;
			} else {
				index++;
			}
			moveVector = interpolations[index].point - transform.position;
			rotationVector = interpolations[index].rotation - transform.rotation.eulerAngles;
		}
		// Dividing by TIME_STEP spreads the gap over one step: a 4-unit gap with TIME_STEP 1 moves
		// 4 units per second.
		transform.position += (moveVector / TIME_STEP) * Time.deltaTime;
		transform.Rotate((rotationVector / TIME_STEP) * Time.deltaTime);
	}
	
	[System.Serializable]
	public class Interpolation {
		public Vector3 point;
		public Vector3 rotation;
	}
}
