// Stand-in for the phone SDK's billing adapter: keeps each call and answers unpaid. A purchase
// fails, a restore finds nothing, a redemption code is refused and every remote switch is off,
// unless a test marked a product paid or turned a switch on. Answers go back as the native SDK
// sends them, by SendMessage to the object whose name the game registered.
using System.Collections.Generic;
using UnityEngine;

public class IapAdapter
{
    private static IapAdapter instance;
    public static IapAdapter getInstance()
    {
        if (instance == null)
        {
            instance = new IapAdapter();
        }
        return instance;
    }

    public List<string> Calls = new List<string>();
    private string gameObjectName;
    private readonly HashSet<string> paid = new HashSet<string>();
    private readonly HashSet<string> switchesOn = new HashSet<string>();

    // Test-only: forgets every call, registration, paid product and switch, as a fresh SDK.
    public static void TestReset() => instance = null;

    // Test-only: the store will take the payment for this product.
    public void TestMarkPaid(string productId)
    {
        paid.Add(productId);
    }

    // Test-only: turns a remote switch on (e.g. "pay_estimate", "incentive_ad_2", "showMarket").
    public void TestTurnOnSwitch(string switchName)
    {
        switchesOn.Add(switchName);
    }

    private void Keep(string call, params object[] args)
    {
        Calls.Add(call + "(" + string.Join(", ", args) + ")");
    }

    private void Answer(string method, string message)
    {
        GameObject target = gameObjectName == null ? null : GameObject.Find(gameObjectName);
        if (target != null)
        {
            target.SendMessage(method, message);
        }
    }

    public void setGameObjectName(string name)
    {
        Keep("setGameObjectName", name);
        gameObjectName = name;
    }

    public void checkIAP() => Keep("checkIAP");
    public void CopyToClip(string msg) => Keep("CopyToClip", msg);

    public void UseRedemptionCode(string code)
    {
        Keep("UseRedemptionCode", code);
        Answer("ShowHint", "兑换码无效");
    }

    public bool SwitchState(string switchName)
    {
        Keep("SwitchState", switchName);
        return switchesOn.Contains(switchName);
    }

    // WeChat is not there to open.
    public bool GoWechat()
    {
        Keep("GoWechat");
        return false;
    }

    public void purchase(string productId, string skuType, int price, string productName, string productDesc)
    {
        Keep("purchase", productId, skuType, price, productName, productDesc);
        Answer(paid.Contains(productId) ? "OnPurchaseSuccess" : "OnPurchaseFailed", productId);
    }

    public void restore()
    {
        Keep("restore");
        Answer("OnNoRestore", "");
    }

    public void query()
    {
        Keep("query");
        Answer("OnNoRestore", "");
    }
}
