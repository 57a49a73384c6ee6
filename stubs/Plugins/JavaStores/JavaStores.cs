// Stand-in for the Java store plugins (TStore, Olleh, China Mobile MM, Unicom, Telecom) reached through AndroidJavaObject: each answers a purchase at the next frame with a message to the wrapper's object, unpaid unless a test called SetNextPurchasePaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class JavaStores
{
    // The init call's arguments per plugin: they name the object (and for MM the callback) that gets the answers.
    static readonly Dictionary<string, object[]> inits = new Dictionary<string, object[]>();
    static bool nextPaid;

    public static void SetNextPurchasePaid()
    {
        nextPaid = true;
    }

    public static void Install()
    {
        inits.Clear();
        nextPaid = false;
        Plugin("pl.weldedex.TStorePlugin", "init", 0, "purchase", (a, i, paid) => paid ? Reply("OnResultPurchase", a[0] + ":" + a[1]) : Reply("OnError", a[1]));
        Plugin("pl.weldedex.OllehPlugin", "init", 1, "purchase", (a, i, paid) => paid ? Reply("OnResultPurchase", i[0] + ":" + a[0]) : Reply("OnError", a[0]));
        Plugin("com.Weldedex.ChinaIAP.ChinaIAP", "InitializeChinaIAP", 2, "order", (a, i, paid) => Reply(i[7], paid ? "Paycode:" + a[0] : "ReturnCode:401"));
        Plugin("com.talvarex.f2.Unicom.UnicomPlugin", "init", 0, "purchase", (a, i, paid) => Reply("OnResultPurchase", (paid ? "1:" : "0:") + a[2]));
        Plugin("com.talvarex.f2.Telcom.Simple.TelcomPlugin", "init", 0, "purchase", (a, i, paid) => Reply("OnResultPurchase", (paid ? "1:" : "0:") + a[0]));
    }

    static void Plugin(string javaClass, string initCall, int objectArg, string purchaseCall, Func<object[], object[], bool, string[]> answer)
    {
        AndroidJavaObject.RegisterClass(javaClass, (member, args) =>
        {
            if (member == "getInstance") return new AndroidJavaObject(javaClass);
            if (member == initCall) inits[javaClass] = args;
            if (member != purchaseCall) return null;
            object[] init;
            if (!inits.TryGetValue(javaClass, out init)) return null;
            bool paid = nextPaid;
            nextPaid = false;
            string[] reply = answer(args, init, paid);
            string target = (string)init[objectArg];
            Debug.Log(javaClass + ": " + purchaseCall + (paid ? " paid" : " unpaid"));
            PluginCallbacks.Post(() =>
            {
                GameObject go = GameObject.Find(target);
                if (go != null) go.SendMessage(reply[0], reply[1]);
            });
            return string.Empty;
        });
    }

    static string[] Reply(object method, object payload)
    {
        return new[] { (string)method, Convert.ToString(payload) };
    }
}
