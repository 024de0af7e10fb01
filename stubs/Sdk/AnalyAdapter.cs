// Stand-in for the phone SDK's analytics and store-rating adapter: keeps each call. A rating is
// answered as the native SDK does, by SendMessage to the game's object named "PluginManager".
using System.Collections.Generic;
using UnityEngine;

public class AnalyAdapter
{
    private static AnalyAdapter instance;
    public static AnalyAdapter getInstance()
    {
        if (instance == null)
        {
            instance = new AnalyAdapter();
        }
        return instance;
    }

    public List<string> Calls = new List<string>();

    // Test-only: forgets every call, as a fresh SDK.
    public static void TestReset() => instance = null;

    public void rateus()
    {
        Calls.Add("rateus()");
        GameObject target = GameObject.Find("PluginManager");
        if (target != null)
        {
            target.SendMessage("OnRateusSucced", "");
        }
    }

    public void payProp(double amount, string productId, int count, double price)
    {
        Calls.Add("payProp(" + amount + ", " + productId + ", " + count + ", " + price + ")");
    }
}
