/*
 * Wraps another Java store plugin with the same single-instance pattern. init registers this
 * GameObject's name, purchase sends appID with the item id, OnError and OnResultPurchase pass
 * replies to the public delegates, and OnApplicationQuit releases the plugin.
 */
using UnityEngine;
using System;

public class TStoreManager : MonoBehaviour {

    public delegate void PurchaseSuccessHandler(string itemID);
    public delegate void PurchaseFailedHandler(string itemID);

    public PurchaseSuccessHandler OnPurchaseSuccess;
    public PurchaseSuccessHandler OnPurchaseFailed;

    private AndroidJavaObject tstorePlugin;

    private static TStoreManager _instance;
	
	public string appID = "TSTORE_APP_ID";

    public static TStoreManager Instance {
        get {
            if (_instance == null) {
                GameObject dummyTStoreClient = new GameObject("_dummyTStoreClient", typeof(TStoreManager));
                DontDestroyOnLoad(dummyTStoreClient);
            }
            return _instance;
        }
    }

    void Awake() {
        if (_instance != null && _instance != this) {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
    }

    public void init() {
        using (AndroidJavaClass pluginClass = new AndroidJavaClass("pl.weldedex.TStorePlugin")) {
            tstorePlugin = pluginClass.CallStatic<AndroidJavaObject>("getInstance");
        }
        tstorePlugin.Call("init", gameObject.name);
    }
	
	public void purchase(string itemId)
	{
		// Needs init to have run first; tstorePlugin is null until then.
		tstorePlugin.Call("purchase", appID, itemId);
    }

    void OnError(string error)
	{
		if (OnPurchaseFailed != null)
        {
             // The error text is passed in the item id position.
             OnPurchaseFailed(error);
        }
	}

    void OnResultPurchase(string info)
    {
        // Success needs exactly "appID:itemId": with appID "TSTORE_APP_ID", "TSTORE_APP_ID:p1"
        // reports p1, and any other reply is dropped with no failure callback.
        string[] info_tab = info.Split(':');
        if(OnPurchaseSuccess != null 
            && info_tab.Length == 2
			&& info_tab[0] == appID)
        {
             OnPurchaseSuccess(info_tab[1]);
        }
    }
	
	void OnApplicationQuit()
	{
		// Calls free on the plugin, which needs init to have set tstorePlugin.
		tstorePlugin.Call("free");
	}

}
