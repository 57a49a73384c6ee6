/*
 * Race base that adds a read-only description string, which subclasses fill in.
 */
using UnityEngine;

public abstract class AChallengeRace : ARace 
{
	protected string description;
	
	public string Description
	{
		get
		{
			return description;
		}
	}
}
