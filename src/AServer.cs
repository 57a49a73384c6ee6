using System;
using UnityEngine;

/// <summary>
/// Abstract server
/// </summary>
public abstract class AServer : MonoBehaviour
{
    /// <summary>
    /// Occurs when server is connected
    /// </summary>
    public event EventHandler Connected;

    /// <summary>
    /// Occurs when server is disconnected
    /// </summary>
    public event EventHandler Disconnected;

    /// <summary>
    /// Gets or sets a value indicating whether info about server is connected
    /// </summary>
    public virtual bool IsConnected
    {
        // Only subclasses can change the connection state, while outside code can only read it.
        get;
        protected set;
    }

    /// <summary>
    /// Gets Ghost Server
    /// </summary>
    public virtual IGhostServer GhostServer
    {
		get;
		protected set;
    }

    /// <summary>
    /// Gets info about current user
    /// </summary>
    public virtual IMultiplayerUser User
    {
        get;
        protected set;
    }

    /// <summary>
    /// Gets BetServer
    /// </summary>
    public virtual IBetServer BetServer
    {
        get;
		protected set;
    }

    /// <summary>
    /// Gets Multiplayer Game
    /// </summary>
    public virtual IMultiplayerGame MultiplayerGame
    {
        get;
        protected set;
    }

    /// <summary>
    /// This gets the ranking server. It is set only by subclasses.
    /// </summary>
    public virtual IRankingServer RankingServer
    {
        get;
        protected set;
    }

    /// <summary>
    /// Gets server time
    /// </summary>
    public abstract int ServerTime { get; }

    /// <summary>
    /// Connect server
    /// </summary>
    public abstract void Connect();

    /// <summary>
    /// Disconnect server
    /// </summary>
    public abstract void Disconnect();

	/// <summary>
	/// Called when is connected
	/// </summary>
	/// <param name="e">Event args</param>
    protected virtual void OnConnected(EventArgs e)
    {
        // Raising events only through these methods lets subclasses hook in before or after
        // listeners are notified.
        if (this.Connected != null)
            this.Connected(this, e);
    }

    /// <summary>
    /// Called when disconnected
    /// </summary>
    /// <param name="e">Event args</param>
	protected virtual void OnDisconnected(EventArgs e)
	{
        if (this.Disconnected != null)
            this.Disconnected(this, e);
	}

    /// <summary>
    /// Holds events dispatch
    /// </summary>
    public abstract void HoldEventsDispatch();

    /// <summary>
    /// Resumes events dispatch
    /// </summary>
    public abstract void ResumeEventsDispatch();
}
