/*
 * Reports how many soft and hard founds a purchase was short of, for
 * PlayerProfile.InsufficientFounds listeners.
 */
using System;

public class InsuficientFoundsEventArgs : EventArgs
{
	public InsuficientFoundsEventArgs( int missingSoftFounds, int missingHardFounds )
	{
		MissingSoftFounds = missingSoftFounds;
		MissingHardFounds = missingHardFounds;
	}
	
	public int MissingSoftFounds { get; protected set; }
	
	public int MissingHardFounds { get; protected set; }
}
