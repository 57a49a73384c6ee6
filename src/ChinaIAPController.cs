/*
 * Bridges a Unity game to an Android billing library through JNI. C# calls go to a Java object,
 * and replies come back as strings to public callback methods that raise C# events. Awake keeps a
 * single instance and fills the map from short pay codes to the codes sent to Java. InitController
 * must run before any other forwarding call, because it creates the Java object and captures the
 * current activity; every forwarding call is posted to the Android UI thread.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

public class ChinaIAPController: MonoBehaviour {

	/// <summary>
	/// Carries the key/value pairs that ParseMessage extracts from a billing or query reply.
	/// </summary>
	public class DictionaryEventArgs:EventArgs
	{
		public DictionaryEventArgs(Dictionary<string, string> dictionary)
		{
			Dictionary = dictionary;
		}
	
		public Dictionary<string, string> Dictionary{get; private set;}
	}
	
	public class InitFinishedEventArgs:EventArgs
	{
		public InitFinishedEventArgs(int returnCode)
		{
			ReturnCode = returnCode;
		}
	
		public int ReturnCode{get; private set;}
	}
	
    private static ChinaIAPController _instance;
	
	private AndroidJavaObject _jChinaIAP;
	
	private AndroidJavaObject activity;

    /// <summary>
    /// Adding the component to a new active GameObject runs Awake at once, which sets _instance, so
    /// the first access creates and returns a persistent instance.
    /// </summary>
    public static ChinaIAPController Instance {
        get {
            if (_instance == null) {
                GameObject dummyChinaIAPClient = new GameObject("_dummyChinaIAPClient", typeof(ChinaIAPController));
                DontDestroyOnLoad(dummyChinaIAPClient);
            }
            return _instance;
        }
    }
	
	/// <summary>
	/// True as soon as InitController creates the Java object, before the Java init call has run or
	/// OnInitFinish has reported a code.
	/// </summary>
	public bool IsInitialized{
		get {return _jChinaIAP != null;}
	}
	
	/// <summary>
	/// Maps the pay codes accepted by Order to the codes sent to Java; a key not added here makes
	/// Order's lookup throw KeyNotFoundException.
	/// </summary>
	public Dictionary<string, string> itemCodes;
	
	public event EventHandler<InitFinishedEventArgs> OnInitFinishedEvent;
	
	public event EventHandler OnAfterApplyEvent;
	
	public event EventHandler OnAfterDownloadEvent;
	
	public event EventHandler OnBeforeDownloadEvent;
	
	public event EventHandler OnBeforeApplyEvent;
	
	public event EventHandler<DictionaryEventArgs> OnBillingFinishedEvent;
	
	public event EventHandler<DictionaryEventArgs> OnQueryFinishedEvent;

    void Awake() {
        // A second instance destroys its own GameObject, so only the first fills itemCodes and
        // stays registered.
        if (_instance != null && _instance != this) {
            Destroy(this.gameObject);
            return;
        } else {
			itemCodes = new Dictionary<string, string>();
			itemCodes.Add("1", "30000765013002");
			itemCodes.Add("2", "30000765013003");
			itemCodes.Add("3", "30000765013004");
			itemCodes.Add("4", "30000765013005");
			itemCodes.Add("5", "30000765013006");
			itemCodes.Add("6", "30000765013007");
			itemCodes.Add("7", "30000765013008");
			itemCodes.Add("unlock_game", "30000765013001");
            _instance = this;
        }
    }	

	public void InitController(string appId, string appKey) {
		AndroidJNIHelper.debug = true;
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		_jChinaIAP = new AndroidJavaObject("com.Weldedex.ChinaIAP.ChinaIAP");
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {
			// The GameObject name and the callback strings are handed to Java; each string matches
			// a public method below, so renaming a callback means changing its string here.
			_jChinaIAP.Call("InitializeChinaIAP", 
				appId, appKey, gameObject.name, 
				"OnAfterApply", "OnAfterDownload",
				"OnBeforeApply", "OnBeforeDownload", 
				"OnBillingFinish", "OnInitFinish", "OnQueryFinish");
		}));
	}
	
	public void OnInitFinish(string message)
	{
		if (OnInitFinishedEvent != null) 
		{
			// int.Parse throws FormatException on a non-numeric reply, before any handler runs.
			OnInitFinishedEvent(this, new InitFinishedEventArgs(int.Parse(message)));
		}
	}
	
	public void OnAfterApply(string message)
	{
		if (OnAfterApplyEvent != null) 
		{
			OnAfterApplyEvent(this, new EventArgs());
		}
	}
	
	public void OnAfterDownload(string message)
	{
		if (OnAfterDownloadEvent != null) 
		{
			OnAfterDownloadEvent(this, new EventArgs());
		}
	}
	
	public void OnBeforeDownload(string message)
	{
		if (OnBeforeDownloadEvent != null) 
		{
			OnBeforeDownloadEvent(this, new EventArgs());
		}
	}
	
	public void OnBeforeApply(string message)
	{
		if (OnBeforeApplyEvent != null) 
		{
			OnBeforeApplyEvent(this, new EventArgs());
		}
	}
	
	public void OnBillingFinish(string message)
	{
		Debug.Log (string.Format("Revived OnBillingFinished: {0}", message));
		if (OnBillingFinishedEvent != null) 
		{
			// The reply is split into pairs by ParseMessage, e.g. "a:1;b:2" gives {a=1, b=2}.
			OnBillingFinishedEvent(this, new DictionaryEventArgs(ParseMessage(message)));
		}
	}
	
	public void OnQueryFinish(string message)
	{
		if (OnQueryFinishedEvent != null) 
		{
			OnQueryFinishedEvent(this, new DictionaryEventArgs(ParseMessage(message)));
		}
	}
	
	public void PingJNI()
	{
		try
		{
			using(AndroidJavaClass ajc = new AndroidJavaClass("com.Weldedex.ChinaIAP.ChinaListner"))
			{
				ajc.CallStatic("Ping", gameObject.name, "OnPingCallback");
			}
		}
		catch(Exception e)
		{
			// Errors from the JNI lookup or call, such as a missing Java class, are only logged.
			Debug.Log(e.Message);
		}
	}
	
	public void OnPingCallback()
	{
		Debug.Log("Ping..");
	}
	
	public void ClearCache()
	{
		// Like every call below, this needs activity and _jChinaIAP from InitController; before
		// it, both are null and the call throws NullReferenceException.
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {		
			_jChinaIAP.Call("clearCache");
		}));
	}
	
	public void EnableCache(bool enable)
	{
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {
			_jChinaIAP.Call("enableCache", enable);
		}));
	}
	
	public string GetDescriptions(int code)
	{
		string ret = string.Empty;
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {
			ret = _jChinaIAP.Call<string>("getDescription", code);
		}));
		return ret;
	}
	
	public string GetReason(int code)
	{
		string ret = string.Empty;
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {
			ret = _jChinaIAP.Call<string>("getReason", code);
		}));
		return ret;
	}
	
	public string GetSDKVersion()
	{
		string ret = string.Empty;
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {
			ret = _jChinaIAP.Call<string>("getSDKVersion");
		}));
		return ret;
	}
	
	public string Order(string payCode, int orderCount, bool nextCycle)
	{
		string ret = string.Empty;
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {
			// payCode is looked up in itemCodes inside the posted lambda, e.g. "unlock_game"
			// becomes its mapped code; the three overloads differ only in the extra arguments
			// passed to the Java order method.
			ret = _jChinaIAP.Call<string>("order", itemCodes[payCode], orderCount, nextCycle);
		}));
		return ret;
	}
	
	public string Order(string payCode, int orderCount)
	{
		string ret = string.Empty;
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {
			ret = _jChinaIAP.Call<string>("order", itemCodes[payCode], orderCount);
		}));
		return ret;
	}
	
	public string Order(string payCode)
	{
		string ret = string.Empty;
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {	
			ret = _jChinaIAP.Call<string>("order", itemCodes[payCode]);
		}));
		return ret;
	}
	
	public void Query(string payCode)
	{
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {
			// Unlike Order, payCode goes to Java unchanged, without the itemCodes lookup.
			_jChinaIAP.Call("query", payCode);
		}));
	}
	
	public void Query(string payCode, string tradeId)
	{
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {
			_jChinaIAP.Call("query", payCode, tradeId);
		}));
	}
	
	public void SetTimeout(int connTimeout, int dataTimeout)
	{
		activity.Call ("runOnUiThread", new AndroidJavaRunnable( () => {
			_jChinaIAP.Call("setTimeout", connTimeout, dataTimeout);
		}));
	}
	
	// utils
	
	private static Dictionary<string, string> ParseMessage(string message){
		// Splits on ';', skips empty segments and keeps those with a ':', using the text before
		// the first colon as key and the text up to the next colon as value: "code:1;;id:x:y;junk"
		// yields {code=1, id=x}. A repeated key makes Dictionary.Add throw ArgumentException.
		Dictionary<string, string> dict = new Dictionary<string, string>();
		var parts = message.Split(';');
		foreach(var part in parts.Where(p => !string.IsNullOrEmpty(p)))
		{
			var p = part.Split(':');
			if(p.Length >= 2)
			{
				dict.Add(p[0],p[1]);
			}
		}
		return dict;
	}

}
