/*
 * Keeps the main camera behind and above this object, easing its offset and up vector toward the
 * object's orientation in LateUpdate, after movement has run.
 */
using UnityEngine;

public class OldCamera : MonoBehaviour {

	public Vector3 relativeLookAt = new Vector3(0, 1, 4);
	public Vector3 relativePosition = new Vector3(0, 1.6f, 3.5f);
	public float cameraRotationTime = 5f;
	public float cameraRotationToGroundTime = 3f;
	
	private Vector3 cameraUp = Vector3.zero;
	private Vector3 lookAtCam = Vector3.zero;
	private Vector3 direction;
	private Transform cam;
	
	void Awake(){
		useGUILayout = false;
		direction = -transform.forward * relativePosition.z + transform.up * relativePosition.y;
		cameraUp = Vector3.up;
		cam = Camera.mainCamera.transform;
	}
	
	void LateUpdate() {
		// The blend factor is rate times frame time, e.g. 5 * 0.02 = 0.1, closing 10% of the
		// remaining gap each frame.
		direction = Vector3.Lerp(direction, -transform.forward * relativePosition.z + transform.up * relativePosition.y, cameraRotationTime * Time.deltaTime);
		cam.position = transform.position + direction;
		
		cameraUp = Vector3.Lerp(cameraUp, transform.up, cameraRotationToGroundTime * Time.deltaTime);
		
		lookAtCam = transform.TransformPoint(relativeLookAt);
		cam.LookAt(lookAtCam, cameraUp);
	}
}
