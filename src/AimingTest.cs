/*
 * Test target for the aiming system: it builds its own AimSystem on start and stores whether a
 * ship is aiming at it. Its damage, energy and destroy members do nothing, and HP is always zero.
 */
using UnityEngine;
using System.Collections;

public class AimingTest : MonoBehaviour, IDestructable
{
	public AimSystem aiming;
	public bool isAimed;
	private IDestructable last;
	// Use this for initialization
	public void Start () {
		aiming = new AimSystem();
		StartCoroutine(up());
	}
	
	IEnumerator up() {
		
		yield return new WaitForSeconds(1);
	}
	
	#region IDestructable implementation
	
	public void takeDamage (IDestroyer destroyer)
	{
	}
	
	public void addEnergy (int energy)
	{
	}
	
	public void destroy ()
	{
	}
	
	public void aim(Ship aimer, bool isAimed) {
		this.isAimed = isAimed;
	}
	
	public int HP
	{
		get { return 0; }
	}
	
	#endregion


	public Transform getTransform ()
	{
		return transform;
	}

	public bool isAimable ()
	{
		return true;
	}
}
