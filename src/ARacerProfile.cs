/*
 * Base for racer profiles: a display name plus a method that builds this racer's ship.
 */
using UnityEngine;


public abstract class ARacerProfile
{
	public string name;
	
	public abstract Ship initCurrentShip();
}
