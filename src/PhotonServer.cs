/*
 * Keeps one Photon UDP connection to a game server and turns its callbacks into main-thread
 * events. Connect creates the peer and starts a background thread that calls Peer.Service every 30
 * ms, so the listener callbacks run on that thread. OnStatusChanged only updates the connection
 * flags, and OnEvent only queues events under dispatchLock. A coroutine started in Awake polls
 * each frame, raises OnConnected or OnDisconnected when IsConnected flips, and hands queued events
 * to EventRecived subscribers. The feature objects built in Awake receive this server and reach
 * the peer through it.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using System.Threading;
using System.Collections.Generic;
using System.Timers;
using System;
using Gp6;

public class PhotonServer : AServer, IPhotonPeerListener
{
    #region Public Members
    public string ServerAdress = "localhost:5055";
    public string ApplicationName = "Flashout2Server";

    /// <summary>
    /// Copied into Peer.DebugOut on each Connect, so changing it affects only the next connection.
    /// </summary>
    public DebugLevel DebugPeerLevel = DebugLevel.ERROR;    
    #endregion

    #region Private Members    
    private PhotonPeer peer;

    private int serviceRefreshTime = 30;    
    /// <summary>
    /// Set by the first queue warning; a second warning before ResumeEventsDispatch clears it drops
    /// the connection flags.
    /// </summary>
    private bool queueWarningRecived;    
    private bool _refreshService = false;
    private float _cumulativeServiceTime = 0;
    private Thread serviceThread;    

    /// <summary>
    /// Filled by OnEvent on the service thread and emptied by the coroutine on the main thread,
    /// both under dispatchLock.
    /// </summary>
    Queue<PhotonEventArgs> eventsToDispatch = new Queue<PhotonEventArgs>();
    bool canDispatchEvents = true;
    #endregion

    public event EventHandler<PhotonEventArgs> EventRecived;

    void Awake()
    {
        IsConnecting = false;
        IsConnected = false;
        IsEncrypted = false;

        User = new PhotonUser(this);
        GhostServer = new PhotonGhostServer(this);
        MultiplayerGame = new PhotonMultiplayerGame(this);
        BetServer = new PhotonBetServer(this);
        RankingServer = new PhotonRankingServer(this);
        Application.runInBackground = true;

        // Created here, before the coroutine starts draining the queue.
        dispatchLock = new System.Object();

        StartCoroutine(ConnectionEventDispatcher());
    }

    private object dispatchLock;

    IEnumerator ConnectionEventDispatcher()
    {        
        // Starts from the value at Awake, which is false, so the first flip to true raises
        // OnConnected.
        bool lastState = IsConnected;

        while (true)
        {
            //dispatching connection events
            if (lastState != IsConnected)
            {
                if (IsConnected)
                {
                    OnConnected(new EventArgs());
                }
                else
                {
                    OnDisconnected(new EventArgs());
                }

                // Remembering the new value means a change is reported once rather than on every
                // frame.
                lastState = IsConnected;
            }

            //dispatching recieved events (need to be done on main thread)
            if (canDispatchEvents && eventsToDispatch.Count > 0)
            {
                lock(dispatchLock)
                {
                    // Without subscribers the queued events are discarded rather than kept for
                    // later.
                    if (EventRecived != null)
                    {
                        while (eventsToDispatch.Count > 0)
                        {
                            // Handlers run while dispatchLock is held, so OnEvent on the service
                            // thread waits until the whole queue is drained.
                            EventRecived(this, eventsToDispatch.Dequeue());
                        }
                    }
                    else
                    {
                        eventsToDispatch.Clear();
                    }
                }
            }

            yield return null;
        }
    }

    public bool IsConnecting
    {
        get;
        private set;
    }

    public bool IsEncrypted
    {
        get;
        private set;
    }

    public PhotonPeer Peer
    {
        get { return peer; }
        set { peer = value; }
    }

    public override int ServerTime
    {
        // Milliseconds as reported by the peer, or 0 before any Connect.
        get { return Peer != null ? Peer.ServerTimeInMilliSeconds : 0; }
    }

    /// <summary>
    /// Called when the Connect status arrives; IsConnected becomes true only after the
    /// EncryptionEstablished status that follows.
    /// </summary>
    protected void EstablishEncryption()
    {
        peer.EstablishEncryption();
    }

    protected override void OnDisconnected(EventArgs e)
    {
        // Stops the service thread before the base class handles the disconnect.
        CloseService();
        base.OnDisconnected(e);
    }

    public override void Connect()
    {
        if (IsConnecting || IsConnected) return;

        IsConnecting = true;

        // Stops any service thread left from an earlier peer before the peer is replaced.
        CloseService();

        Peer = new PhotonPeer(this, ExitGames.Client.Photon.ConnectionProtocol.Udp);
        // Three channels, the chosen log level, and a 30000 ms timeout before the peer gives up on
        // a silent server.
        Peer.ChannelCount = 3;
        Peer.DebugOut = DebugPeerLevel;
        Peer.DisconnectTimeout = 30000;
        // Connect only starts the handshake; progress arrives through OnStatusChanged once the
        // service thread calls Peer.Service.
        Peer.Connect(ServerAdress, ApplicationName);       

        _refreshService = true;
        serviceThread = new Thread(RefreshService);
        serviceThread.Priority = System.Threading.ThreadPriority.AboveNormal;
        serviceThread.Start();
    }

    /// <summary>
    /// Service called to forse connection check
    /// </summary>
    private void RefreshService()
    {   
        while (_refreshService)
        {
            // Peer.Service sends queued commands and dispatches incoming callbacks on this thread.
            Peer.Service();
            Thread.Sleep(serviceRefreshTime);
        }
    }    

    private void CloseService()
    {
        _refreshService = false;

        if (serviceThread != null) serviceThread.Abort();
    }

    void OnDestroy()
    {
        if(Peer!=null)
            Peer.Disconnect();
        CloseService();
    }

    public override void Disconnect()
    {
        if (Peer != null) Peer.Disconnect();
        // Clearing IsConnected lets the coroutine raise OnDisconnected on its next frame if a
        // connection had been reported.
        IsConnected = false;
        IsConnecting = false;
        CloseService();
    }

    public override void HoldEventsDispatch()
    {
        Debug.Log("Dispatch hold");
        canDispatchEvents = false;
    }
    #region IPhotonPeerListener implementation
    public void DebugReturn(DebugLevel level, string message)
    {
        Debug.Log(message);
    }

    public void OnOperationResponse(OperationResponse operationResponse)
    {
    }

    public override void ResumeEventsDispatch()
    {
        Debug.Log("Dispatch resumed");
        // Resuming also forgets an earlier queue warning, so the next one is again only recorded.
        queueWarningRecived = false;
        canDispatchEvents = true;
    }

    public void OnStatusChanged(StatusCode statusCode)
    {
        Debug.Log(string.Format("Status code: {0}", statusCode.ToString()));
        switch (statusCode)
        {
            // Connecting takes two steps: Connect starts the key exchange, and only
            // EncryptionEstablished marks the server connected.
            case ExitGames.Client.Photon.StatusCode.Connect:
                EstablishEncryption();
                break;
            // Any disconnect status clears both flags; the coroutine then reports the change on
            // the main thread.
            case ExitGames.Client.Photon.StatusCode.Disconnect:
            case ExitGames.Client.Photon.StatusCode.TimeoutDisconnect:
            case ExitGames.Client.Photon.StatusCode.DisconnectByServer:
            case ExitGames.Client.Photon.StatusCode.DisconnectByServerUserLimit:
            case ExitGames.Client.Photon.StatusCode.DisconnectByServerLogic:
                IsConnected = false;
                IsConnecting = false;
                break;

            case ExitGames.Client.Photon.StatusCode.QueueOutgoingReliableWarning:
            case ExitGames.Client.Photon.StatusCode.QueueOutgoingUnreliableWarning:
            case ExitGames.Client.Photon.StatusCode.QueueIncomingReliableWarning:
            case ExitGames.Client.Photon.StatusCode.QueueIncomingUnreliableWarning:
            case ExitGames.Client.Photon.StatusCode.QueueSentWarning:
                // Worked case: a first QueueSentWarning only sets the flag; a second warning of
                // any of these five kinds clears the connection flags.
                if (!queueWarningRecived)
                {
                    queueWarningRecived = true;
                }
                else
                {
                    IsConnected = false;
                    IsConnecting = false;
                }
                break;

            case ExitGames.Client.Photon.StatusCode.EncryptionEstablished:
                IsEncrypted = true;
                IsConnected = true;
                IsConnecting = false;
                break;

            case ExitGames.Client.Photon.StatusCode.EncryptionFailedToEstablish:
                IsEncrypted = false;
                break;
            default:

                break;
        }
    }

    public void OnEvent(EventData eventData)
    {        
        // Runs on the service thread, so it enqueues under the same lock the coroutine drains
        // with.
        lock (dispatchLock)
        {            
            eventsToDispatch.Enqueue(new PhotonEventArgs(eventData));
        }
    }
    #endregion
}
