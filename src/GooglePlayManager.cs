/*
 * Bridges the Google Play Games plugin to C# events. When UseGooglePlay is set, Awake starts the
 * plugin and its connections. Each public On method takes one string, logs it when GameManager's
 * Debug flag is on, and raises the matching event. Authenticate attaches a one-shot pair of
 * handlers to the sign-in events and starts a user sign-in; whichever fires first sets
 * IsAuthenticated and removes both. The plugin is stopped on quit.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GooglePlayManager : MonoBehaviour
{
	/// <summary>
	/// When false, Awake returns at once and IsAuthenticated keeps its default false.
	/// </summary>
	public bool UseGooglePlay = true;

	#region Event Handlers


	public event Action<string> StateConflict;
	public event Action<string> StateLoadedError;
	public event Action<string> StateLoaded;
	public event Action<string> Error;
	public event Action<string> JoinedRoom;
	public event Action<string> LeftRoom;
	public event Action<string> RoomCreated;
	public event Action<string> InvitationReceived;
	public event Action<string> DisconnectedFromRoom;
	public event Action<string> PeerDeclined;
	public event Action<string> PeerInvitedToRoom;
	public event Action<string> PeersConnected;
	public event Action<string> RoomConnecting;
	public event Action<string> SignInSucceeded;
	public event Action<string> SignInFailed;
	public event Action<string> ConnectedToRoom;
	public event Action<string> RealTimeMessageReceived;
	public event Action<string> PeerJoined;
	public event Action<string> PeerLeft;
	public event Action<string> PeersDisconnected;
	public event Action<string> RoomAutoMatching;
	#endregion


	public void Awake()
	{
		if (!UseGooglePlay)
		{
			return;
		}
		
		IsAuthenticated = false;

		GPGSUnityPlugin.StartPlay(true);
		GPGSUnityPlugin.EnableDebugLog(true);
		GPGSUnityPlugin.StartConnections();
	}
	
	/// <summary>
	/// Changed only in Awake and by the handlers that Authenticate attaches.
	/// </summary>
	public bool IsAuthenticated { get; private set; }

	public string PlayerId { get; private set; }
	public string PlayerAlias { get; private set; }

	/// <summary>
	/// Both handler variables are declared null first so each lambda can refer to the other and
	/// detach it. Calling this twice before a reply attaches two pairs, and each pair removes only
	/// itself.
	/// </summary>
	public void Authenticate()
	{
		System.Action<string> SignInScucceed = null;
		System.Action<string> SignInFail = null;

		SignInScucceed = (string responce) => {
			Debug.Log(responce);
			IsAuthenticated = true;
			// PlayerId takes the raw success response string as it arrives.
			PlayerId = responce;
			// Detaching both handlers makes the pair fire at most once, whichever outcome comes.
			SignInSucceeded -= SignInScucceed;
			SignInFailed -= SignInFail;
		};

		SignInFail = (string responce) => {
			Debug.Log(responce);
			IsAuthenticated = false;
			SignInSucceeded -= SignInScucceed;
			SignInFailed -= SignInFail;
		};

		SignInSucceeded += SignInScucceed;
		SignInFailed += SignInFail;
		GPGSUnityPlugin.BeginUserInitiatedSignIn();
	}

	public void OnStateConflict(string obj)
	{
		if (GameManager.Instance.Debug)
			Debug.Log(obj);

		// The local copy keeps the null check and the call on the same delegate.
		var handler = StateConflict;
		if (handler != null) handler(obj);
	}

	public void OnStateLoadedError(string obj)
	{
		if (GameManager.Instance.Debug)
			Debug.Log(obj);
		var handler = StateLoadedError;
		if (handler != null) handler(obj);
	}

	public void OnStateLoaded(string obj)
	{
		if (GameManager.Instance.Debug)
			Debug.Log(obj);

		var handler = StateLoaded;
		if (handler != null) handler(obj);
	}

	public void OnError(string obj)
	{
		if (GameManager.Instance.Debug)
			Debug.Log(obj);

		var handler = Error;
		if (handler != null) handler(obj);
	}

	/// <summary>
	/// Frame 0 of a fresh StackTrace is this method, so the log reads like "OnJoinedRoom : "
	/// followed by the payload.
	/// </summary>
	public void OnJoinedRoom(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = JoinedRoom;
		if (handler != null) handler(obj);
	}

	public void OnLeftRoom(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = LeftRoom;
		if (handler != null) handler(obj);
	}

	public void OnRoomCreated(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = RoomCreated;
		if (handler != null) handler(obj);
	}

	public void OnInvitationReceived(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = InvitationReceived;
		if (handler != null) handler(obj);
	}

	public void OnDisconnectedFromRoom(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = DisconnectedFromRoom;
		if (handler != null) handler(obj);
	}

	public void OnPeerDeclined(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = PeerDeclined;
		if (handler != null) handler(obj);
	}

	public void OnPeerInvitedToRoom(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = PeerInvitedToRoom;
		if (handler != null) handler(obj);
	}

	public void OnPeersConnected(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = PeersConnected;
		if (handler != null) handler(obj);
	}

	public void OnRoomConnecting(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = RoomConnecting;
		if (handler != null) handler(obj);
	}

	/// <summary>
	/// Raising SignInSucceeded also reaches any pending one-shot handler from Authenticate.
	/// </summary>
	public void OnSignInSucceeded(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = SignInSucceeded;
		if (handler != null) handler(obj);
	}

	public void OnSignInFailed(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = SignInFailed;
		if (handler != null) handler(obj);
	}

	public void OnConnectedToRoom(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = ConnectedToRoom;
		if (handler != null) handler(obj);
	}

	/// <summary>
	/// Logs only the raw message, without the method-name prefix the room callbacks use.
	/// </summary>
	public void OnRealTimeMessageReceived(string obj)
	{
		if (GameManager.Instance.Debug)
			Debug.Log(obj);
		var handler = RealTimeMessageReceived;
		if (handler != null) handler(obj);
	}

	public void OnPeerJoined(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = PeerJoined;
		if (handler != null) handler(obj);
	}

	public void OnPeerLeft(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = PeerLeft;
		if (handler != null) handler(obj);
	}

	public void OnPeersDisconnected(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = PeersDisconnected;
		if (handler != null) handler(obj);
	}

	public void OnRoomAutoMatching(string obj)
	{
		if (GameManager.Instance.Debug)
		{
			StackTrace stackTrace = new StackTrace();
			MethodBase methodBase = stackTrace.GetFrame(0).GetMethod();
			Debug.Log(methodBase.Name + " : " + obj);
		}

		var handler = RoomAutoMatching;
		if (handler != null) handler(obj);
	}

	/// <summary>
	/// Stops the plugin when the application quits.
	/// </summary>
	private void OnApplicationQuit()
	{
		GPGSUnityPlugin.StopPlay();
	}
}
