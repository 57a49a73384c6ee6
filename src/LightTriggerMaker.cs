/*
 * Leaves a numbered light object behind the moving body every time it travels more than
 * distancePerLight units from the previous light. The lights are gathered under one container
 * instantiated at Start.
 */
using UnityEngine;

public class LightTriggerMaker : MonoBehaviour {
	public GameObject lightPrefab;
	public Transform containerPrefab;
	public float distancePerLight = 25.0f;
	
	private Transform container;
	
	private Vector3 lastLightPosition;
	private int lightCount;
	// Use this for initialization
	void Start () {
		lastLightPosition = transform.position;
		container = Instantiate(containerPrefab) as Transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // While physics is disabled no lights are placed.
	    if (rigidbody.isKinematic)
            return;
		if (Vector3.Distance(transform.position,lastLightPosition) > distancePerLight)
		{
			// Pre-increment numbers the lights from 1, and the names are zero-padded, e.g. "0001".
			createLight(lightCount += 1);
		}
	}
	
	private void createLight(int number)
	{
		GameObject lightObject = Instantiate(lightPrefab, transform.position, transform.rotation) as GameObject;
		
		lightObject.name = string.Format("{0:0000}",number);
		lightObject.transform.parent = container;
		// Distance to the next light is measured from this new light's position.
		lastLightPosition = lightObject.transform.position;
	} 
		

}
