/*
 * Holds one track's data, its lock state and its purchase. setDataSaver picks the starting lock
 * state by saver type and falls back to a flag stored under the track name. IsUnlocked saves every
 * change through that saver and notifies OnUnlockEvent listeners. buy charges the player's two
 * currencies, using multiplayer prices while multiplayer is active, and lets the profile react to
 * any shortfall before it gives up.
 */
using System;
using UnityEngine;

[SerializableAttribute]
public class Track : IDataComposite
{
	public string name;
	public string TrackDisplayedName;
	public bool isUnlocked;
	public bool isMuliplayerUnlocked;
    private bool wasSingleplayerUnlocked;
    public int HardPrice;
    public int SoftPrice;
    public int multiplayerHardPrice;
    public int multiplayerSoftPrice;
    private IDataSaver dataSaver;
    
	public string TrackSpriteName;
    public float ghostMaximumTime = float.PositiveInfinity;

    public Track()
    {
    }
	
	/// <summary>
	/// Must follow init, which captures the single-player value read here, and must precede any
	/// write to IsUnlocked, which saves through this saver.
	/// </summary>
	public void setDataSaver(IDataSaver saver)
	{
		this.dataSaver = saver;
        if (this.dataSaver is RemoteDataSaver)
        {
            this.isUnlocked = this.isMuliplayerUnlocked;
        }
        else
        {
            this.isUnlocked = this.wasSingleplayerUnlocked;
        }
	    // A stored flag can only unlock, never lock again a track unlocked above.
	    if(!this.isUnlocked)
		{
			// Key example: a track named "Canyon" is read under "CanyonisUnlocked".
			this.isUnlocked = this.dataSaver.loadBoolPropery(this.name + "isUnlocked");
		}
	}

	public void init()
	{
	    // Copies the serialized unlock state so setDataSaver can restore it after isUnlocked has
	    // been overwritten.
	    this.wasSingleplayerUnlocked = this.isUnlocked;
	}
	
	public bool IsUnlocked 
	{
		get { return isUnlocked; }
		set
		{
			// Saves and notifies only on a real change, so assigning the current value does
			// nothing.
			if(value != this.isUnlocked)
			{
				this.isUnlocked = value;
	           	this.dataSaver.savePropery(this.name + "isUnlocked",isUnlocked);
				
				if(OnUnlockEvent != null)
				{
					OnUnlockEvent(this);
				}
			}
		}
	}
	
	public delegate void UnlockHandler(Track track);
	
	public UnlockHandler OnUnlockEvent;

	public bool buy()
	{
		// An unlocked track is never charged again.
		if(this.IsUnlocked)
		{
			return false;
		}
		
		PlayerProfile profile = GameManager.Instance.player;
	
		if(GameManager.Instance.multiplayer.IsActive)
		{
			if(profile.BigPoints >= this.multiplayerHardPrice && profile.SmallPoints >= this.multiplayerSoftPrice)
			{
				profile.BigPoints -= this.multiplayerHardPrice;
				profile.SmallPoints -= this.multiplayerSoftPrice;
				
				this.IsUnlocked = true;
				return true;
			}
			else
			{
				// Shortfalls are passed soft first, then hard, and can be zero or negative when
				// that currency already suffices. Example: a soft price of 500 with 300 owned
				// gives 200.
				profile.OnInsufficientFounds(new InsuficientFoundsEventArgs(this.multiplayerSoftPrice - profile.SmallPoints,this.multiplayerHardPrice - profile.BigPoints));
				
				// Checked again after the call, so funds added while handling it still complete
				// the purchase.
				if(profile.BigPoints >= this.multiplayerHardPrice && profile.SmallPoints >= this.multiplayerSoftPrice)
				{
					profile.BigPoints -= this.multiplayerHardPrice;
					profile.SmallPoints -= this.multiplayerSoftPrice;
					
					this.IsUnlocked = true;
					return true;
				}
				return false;
			}
		}
		else
		{
			if(playerHasMoney())
			{
				profile.BigPoints -= this.HardPrice;
				profile.SmallPoints -= this.SoftPrice;
				
				this.IsUnlocked = true;
				return true;
			}
			else
			{
				profile.OnInsufficientFounds(new InsuficientFoundsEventArgs(this.SoftPrice - profile.SmallPoints,this.HardPrice - profile.BigPoints));
				
                if (playerHasMoney())
                {
                    profile.BigPoints -= this.HardPrice;
                    profile.SmallPoints -= this.SoftPrice;

                    this.IsUnlocked = true;
                    return true;
                }
                else
                {
                    return false;
                }
			}
		}
	}
	
	/// <summary>
	/// Checks the single-player prices only, since the multiplayer branch of buy compares its own
	/// prices inline.
	/// </summary>
	private bool playerHasMoney()
	{
		PlayerProfile profile = GameManager.Instance.player;
		
		return profile.BigPoints >= this.HardPrice && profile.SmallPoints >= this.SoftPrice;
	}
}
