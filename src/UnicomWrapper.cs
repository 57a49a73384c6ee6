using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

public class UnicomWrapper : MonoBehaviour
{
    public System.Action<string> OnPurchaseSuccess;
    public System.Action<string> OnPurchaseError;


    private AndroidJavaObject unicomPlugin;

    private static UnicomWrapper _instance;

    private Dictionary<string, string> itemCodes;

	private Dictionary<string, string> itemCosts;

    private Dictionary<string, string> messages;

    private Dictionary<string, string> longCodes;

    public List<string> orderedItems;

    public static UnicomWrapper Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject dummyTelecomClient = new GameObject("_dummyUnicomClient", typeof(UnicomWrapper));
                DontDestroyOnLoad(dummyTelecomClient);
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;

        itemCodes = new Dictionary<string, string>();
        itemCodes.Add("1", "140318029259");
        itemCodes.Add("2", "140318029260");
        itemCodes.Add("3", "140318029261");
        itemCodes.Add("4", "140318029262");
        itemCodes.Add("5", "140318029263");
        itemCodes.Add("6", "140318029264");
        itemCodes.Add("7", "140318029265");

        longCodes = new Dictionary<string, string>();
        longCodes.Add("1", "905043145120140318182211128700001");
        longCodes.Add("2", "905043145120140318182211128700002");
        longCodes.Add("3", "905043145120140318182211128700003");
        longCodes.Add("4", "905043145120140318182211128700004");
        longCodes.Add("5", "905043145120140318182211128700005");
        longCodes.Add("6", "905043145120140318182211128700006");
        longCodes.Add("7", "905043145120140318182211128700007");

		itemCosts = new Dictionary<string, string>();
		itemCosts.Add("1", "2");
		itemCosts.Add("2", "5");
		itemCosts.Add("3", "8");
		itemCosts.Add("4", "10");
		itemCosts.Add("5", "15");
		itemCosts.Add("6", "20");
		itemCosts.Add("7", "30");

        messages = new Dictionary<string, string>();
        messages.Add("1", "充100个钻石");
        messages.Add("2", "充250个钻石");
        messages.Add("3", "充400个钻石");
        messages.Add("4", "充500个钻石");
        messages.Add("5", "充750个钻石");
        messages.Add("6", "充1000个钻石");
        messages.Add("7", "充1500个钻石");

        orderedItems = new List<string>();
    }

    public void init()
    {
        Debug.Log(string.Format("Unicom init"));
#if !UNITY_EDITOR
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.talvarex.f2.Unicom.UnicomPlugin"))
        {
            unicomPlugin = ajc.CallStatic<AndroidJavaObject>("getInstance");
        }
        unicomPlugin.Call("init", gameObject.name);
#endif
    }

    public void purchase(string itemId)
    {
        Debug.Log(string.Format("Unicom purchase. Purchase item id = {1}. Ordered count = {0}", orderedItems.Count, itemId));
        orderedItems.Add(itemId);
        if (orderedItems.Count == 1)
        {
#if UNITY_EDITOR
            OnResultPurchase("1:" + itemId);
#else
            OrderNext();
#endif
        }
    }

    void OrderNext()
    {
        Debug.Log(string.Format("Unicom order next. Ordered count = {0}", orderedItems.Count));
        string itemId = orderedItems[0];
        string itemCode = string.Empty;
        if(!itemCodes.TryGetValue(itemId, out itemCode))
        {
            Debug.Log(string.Format("No id for item key: {0}.", itemId));
            return;
        }

        string message = string.Empty;
        if(!messages.TryGetValue(itemId, out message))
        {
            Debug.Log(string.Format("No message for item key: {0}.", itemId));
        }

		string cost = "000000000000000000000000";
		if(!itemCosts.TryGetValue(itemId, out cost)){
			Debug.Log(string.Format("No known cost for item key: {0}.", itemId));
		}

        unicomPlugin.Call("purchase", "000000000000000000000000", cost, itemCode, string.Empty, message);
    }
	
	void OnResultPurchase(string info)
    {
        Debug.Log(string.Format("Unicom purchase. Got result."));
		Debug.Log(info);
        string[] parts = info.Split(':');
        if (parts.Length >= 1)
        {
            if (parts[0].Equals("1"))
            {
                if (OnPurchaseSuccess != null)
                {
                    OnPurchaseSuccess(orderedItems[0]);
                }
                else
                {
                    Debug.Log(string.Format("Unicom. There is no OnPurchaseSuccess listener"));
                }
            }
            else if (OnPurchaseError != null)
            {
                OnPurchaseError(orderedItems[0]);
            }
            else
            {
                Debug.Log(string.Format("Unicom. There is no OnPurchaseError listener"));
            }
        }

        orderedItems.RemoveAt(0);

        if (orderedItems.Count != 0)
        {
            OrderNext();
        }
    }
}
