/*
 * Drops a chain of DirectionTrigger objects along the path this rigidbody travels. Update compares
 * the current pose with a stored reference pose (f, p), and once the heading turns more than
 * angleCorrection degrees or the object moves more than distanceCorrection units,
 * createDirectionTrigger spawns a trigger there. Each new trigger becomes the previous one's
 * directionPoint and the new reference pose.
 */
using UnityEngine;

public class DirectionTriggerMaker : MonoBehaviour {
	public DirectionTrigger triggerPrefab;
	public Transform containerPrefab;
	public float angleCorrection = 10.0f;
	public float distanceCorrection = 25.0f;
	
	private Transform container;
	private DirectionTrigger lastTrigger;
	
	/// <summary>
	/// Reference pose (forward and position) that movement is measured against; Start sets it and
	/// each created trigger replaces it.
	/// </summary>
	private Vector3 f;
	private Vector3 p;
	/// <summary>
	/// Running trigger counter; pre-incremented before use, so the first trigger is numbered 1.
	/// </summary>
	private int i;
	// Use this for initialization
	void Start () {
		f = transform.forward;
		p = transform.position;
		container = Instantiate(containerPrefab) as Transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Nothing is recorded while physics is disabled on this body.
	    if (rigidbody.isKinematic)
            return;
		if (Vector3.Angle(transform.forward,f) > angleCorrection || Vector3.Distance(transform.position,p) > distanceCorrection)
		{
			createDirectionTrigger(i += 1);
		}
	}
	
	private void createDirectionTrigger(int i)
	{
		DirectionTrigger t = Instantiate(triggerPrefab, transform.position, transform.rotation) as DirectionTrigger;
		// Zero-padded names keep the triggers in creation order, e.g. 7 becomes "0007".
		t.name = string.Format("{0:0000}",i);
		t.transform.parent = container;
		// Gives each trigger a reach of one and a half spacing steps, e.g. 25 gives 37.5.
		t.distancePrecision = distanceCorrection * 1.5f;
		// Links the previous trigger to this one; the first trigger has no predecessor and is
		// skipped.
		if (lastTrigger!=null)
			lastTrigger.directionPoint = t.transform;
		lastTrigger = t;
		f = t.transform.forward;
		p = t.transform.position;
	} 
		

}
