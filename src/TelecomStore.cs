using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

public class TelecomStore : MonoBehaviour
{


    public PurchaseSuccessHandler OnPurchaseSuccess;

    public PurchaseErrorHandler OnPurchaseError;
    private AndroidJavaObject telcomPlugin;
    private AndroidJavaObject activity;

    private static TelecomStore _instance;

    private Dictionary<string, string> feeName;

    private Dictionary<string, string> tip;

    private Dictionary<string, string> okInfo;
    private Dictionary<string, string> itemCodes;
    private Dictionary<string, string> inverseItemCodes;

    private bool processignPayment;

    public static TelecomStore Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject dummyTelecomClient = new GameObject("_dummyTelecomClient", typeof(TelecomStore));
                DontDestroyOnLoad(dummyTelecomClient);
            }
            return _instance;
        }
    }

    public delegate void PurchaseSuccessHandler(string itemID);
    public delegate void PurchaseErrorHandler(string itemID);

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;

        feeName = new Dictionary<string, string>();
        feeName.Add("1", "CNY2");
        feeName.Add("2", "CNY5");
        feeName.Add("3", "CNY8");
        feeName.Add("4", "CNY10");
        feeName.Add("5", "CNY15");
        feeName.Add("6", "CNY20");
        feeName.Add("7", "CNY30");
        feeName.Add("unlock_game", "unlock");
		
        itemCodes = new Dictionary<string, string>();
        itemCodes.Add("1", "140174");
        itemCodes.Add("2", "140175");
        itemCodes.Add("3", "140176");
        itemCodes.Add("4", "140177");
        itemCodes.Add("5", "140178");
        itemCodes.Add("6", "140179");
        itemCodes.Add("7", "132736");
        inverseItemCodes = new Dictionary<string, string>();
        for (int i=1; i<=7; i++)
        {
            inverseItemCodes.Add(itemCodes[i.ToString()], i.ToString());
        }



        tip = new Dictionary<string, string>();
        tip.Add("1", "支付信息费2元充值100个钻石");
        tip.Add("2", "支付信息费5元充值250个钻石");
        tip.Add("3", "支付信息费8元充值400个钻石");
        tip.Add("4", "支付信息费10元充值500个钻石");
        tip.Add("5", "支付信息费15元充值750个钻石");
        tip.Add("6", "支付信息费20元充值1000个钻石");
        tip.Add("7", "支付信息费30元充值1500个钻石");

        okInfo = new Dictionary<string, string>();
        okInfo.Add("1", "发送成功!已成功获得100个钻石!");
        okInfo.Add("2", "发送成功!已成功获得250个钻石!");
        okInfo.Add("3", "发送成功!已成功获得400个钻石!");
        okInfo.Add("4", "发送成功!已成功获得500个钻石!");
        okInfo.Add("5", "发送成功!已成功获得750个钻石!");
        okInfo.Add("6", "发送成功!已成功获得1000个钻石!");
        okInfo.Add("7", "发送成功!已成功获得1500个钻石!");
    }

    public void init()
    {
		Debug.Log("Telecom init");
#if !UNITY_EDITOR
        Debug.Log("Android build");
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.talvarex.f2.Telcom.Simple.TelcomPlugin"))
        {
            telcomPlugin = ajc.CallStatic<AndroidJavaObject>("getInstance");
        }
        telcomPlugin.Call("init", gameObject.name);
#endif
       
    }

    public void purchase(string itemId)
    {
        Debug.Log("Telecom purchase");
        if (!processignPayment)
        {
            processignPayment = true;
#if UNITY_EDITOR
            Debug.Log("unity editor");
            OnResultPurchase("1:" + itemCodes[itemId]);
#elif UNITY_WP8
			Debug.Log("unity Wp8");
#else
			OrderNext(itemId);
#endif
        }
        else
        {
            Debug.Log("Telecom still processes purchase");
            Fail(itemId);
        }
    }

    void OrderNext(string itemId)
    {
        Debug.Log(string.Format("Telecom order next. ItemId = {0}. Item code = {1}", itemId, itemCodes[itemId]));
        telcomPlugin.Call("purchase", itemCodes[itemId]);
    }

    public void Success(string itemId)
    {
        Debug.Log("Telecom order Success");
        if (OnPurchaseSuccess != null)
        {
            if (feeName.ContainsValue(itemId))
            {
                OnPurchaseSuccess(feeName.First(pair => pair.Value.Equals(itemId)).Key);
            }
            else
            {
                OnPurchaseSuccess(itemId);
            }
        }

    }

    public void Fail(string itemId)
    {
        Debug.Log("Telecom order Fail");
        if (OnPurchaseError != null)
        {
            if (feeName.ContainsValue(itemId))
            {
                OnPurchaseError(feeName.First(pair => pair.Value.Equals(itemId)).Key);
            }
            else
            {
                OnPurchaseError(itemId);
            }
        }
    }

    public void OnResultPurchase(string info)
    {
        Debug.Log("Telcom purchase result - " + info);
        string[] parts = info.Split(':');
        if (parts.Length >= 2)
        {
            string itemId = inverseItemCodes[parts[1]];
            Debug.Log(string.Format("Telcom purchase result. Success = {2}, ItemId = {0}. Item code = {1}", 
                itemId, itemCodes[itemId],
                parts[0]));
            if (parts[0].Equals("1"))
            {
                Success(itemId);
            }
            else
            {
                Fail(itemId);
            }
        }
        processignPayment = false;
    }
}
