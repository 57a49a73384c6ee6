using UnityEngine;

/// <summary>
/// Editor helper that drops a numbered light prefab every distancePerLight metres along the path
/// the ship drives.
/// </summary>
public class LightTriggerMaker : MonoBehaviour {
	public GameObject lightPrefab;
	public Transform containerPrefab;
	public float distancePerLight = 25.0f;
	
	private Transform container;
	
	private Vector3 p;
	private int i;
	// Use this for initialization
	void Start () {
		p = transform.position;
		container = Instantiate(containerPrefab) as Transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (rigidbody.isKinematic)
            return;
		if (Vector3.Distance(transform.position,p) > distancePerLight)
		{
			// The names start at 0001 and are zero-padded so they sort in spawn order.
			createLight(i += 1);
		}
	}
	
	private void createLight(int i)
	{
		GameObject t = Instantiate(lightPrefab, transform.position, transform.rotation) as GameObject;
		
		t.name = string.Format("{0:0000}",i);
		t.transform.parent = container;
		p = t.transform.position;
	} 
		

}
