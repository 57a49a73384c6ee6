/*
 * Wraps a Java store plugin as a persistent single-instance component. init fetches the plugin
 * singleton and registers appID with this GameObject's name, purchase forwards an item id, and
 * replies arriving at OnError and OnResultPurchase are passed on to the public delegates.
 */
using UnityEngine;

public class OllehStore : MonoBehaviour {
    public delegate void PurchaseSuccessHandler(string itemID);

    public delegate void PurchaseErrorHandler(string itemID);

    public PurchaseSuccessHandler OnPurchaseSuccess;
    public PurchaseErrorHandler OnPurchaseError;	

    private AndroidJavaObject ollehPlugin;

    private static OllehStore _instance;

    public static OllehStore Instance {
        get {
            if (_instance == null) {
                GameObject dummyOllehClient = new GameObject("_dummyOllehClient", typeof(OllehStore));
                DontDestroyOnLoad(dummyOllehClient);
            }
            return _instance;
        }
    }
	
	/// <summary>
	/// Public, so the Inspector value is what init sends and what OnResultPurchase compares
	/// against.
	/// </summary>
	public string appID = "OLLEH_ID";

    void Awake() {
        if (_instance != null && _instance != this) {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
    }

    public void init() {
        using (AndroidJavaClass pluginClass = new AndroidJavaClass("pl.weldedex.OllehPlugin")) {
            ollehPlugin = pluginClass.CallStatic<AndroidJavaObject>("getInstance");
        }
		ollehPlugin.Call("init", appID,	gameObject.name);
    }
	
	public void purchase(string itemId)
	{
		// Needs init to have run first; ollehPlugin is null until then.
		ollehPlugin.Call("purchase", itemId);
    }
	
	void OnError(string error)
	{
		Debug.Log(error);
		if (OnPurchaseError != null)
        {
             // The error text itself is passed as the delegate's itemID argument.
             OnPurchaseError(error);
        }
	}

    void OnResultPurchase(string info)
    {
		Debug.Log(info);
        // Only a reply of exactly two parts whose first part equals appID succeeds: "OLLEH_ID:gem"
        // calls OnPurchaseSuccess("gem"), while "other:gem" or "OLLEH_ID:a:b" is ignored.
        string[] info_tab = info.Split(':');
        if(OnPurchaseSuccess != null
            && info_tab.Length == 2
			&& info_tab[0] == appID)
        {
             OnPurchaseSuccess(info_tab[1]);
        }
    }
}
