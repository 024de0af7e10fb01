// Stand-in for the phone SDK's ad adapter: keeps each call; no reward ad is loaded and every ad
// switch is off unless a test says otherwise. Rewards are answered as the native SDK does, once the
// ad has been watched to its end, by SendMessage to the game's object named "PluginManagerAD".
using System.Collections.Generic;
using UnityEngine;

public class AdAdapter
{
    public enum POSITION { LEFT_BOTTOM }
    public enum AdType { None, Video }

    private static AdAdapter instance;
    public static AdAdapter getInstance()
    {
        if (instance == null)
        {
            instance = new AdAdapter();
        }
        return instance;
    }

    public List<string> Calls = new List<string>();
    private bool rewardAdLoaded;
    private string pendingReward;
    private readonly HashSet<string> switchesOn = new HashSet<string>();

    // Test-only: forgets every call, loaded ad and switch, as a fresh SDK.
    public static void TestReset() => instance = null;

    // Test-only: makes a reward ad available for the next show.
    public void TestLoadRewardAd()
    {
        rewardAdLoaded = true;
    }

    // Test-only: turns on "includeAd", "adRemoved" or "showAdTip".
    public void TestTurnOn(string switchName)
    {
        switchesOn.Add(switchName);
    }

    private void Keep(string call, params object[] args)
    {
        Calls.Add(call + "(" + string.Join(", ", args) + ")");
    }

    // Starts the loaded reward ad, if any; its reward message waits for the ad's end.
    private void ShowLoadedAd(string message)
    {
        if (!rewardAdLoaded)
        {
            return;
        }
        rewardAdLoaded = false;
        pendingReward = message;
    }

    // Test-only: the playing reward ad has been watched to its end, so its reward message goes out.
    public void TestWatchAdToEnd()
    {
        GameObject target = GameObject.Find("PluginManagerAD");
        if (pendingReward != null && target != null)
        {
            target.SendMessage(pendingReward, "");
        }
        pendingReward = null;
    }

    public void showNativeIconAd(string eventType, int x, int y, int w, int h) => Keep("showNativeIconAd", eventType, x, y, w, h);
    public void hideNativeIconAd() => Keep("hideNativeIconAd");
    public void showBanner(POSITION position, string eventType) => Keep("showBanner", position, eventType);
    public void showInterstitial(string eventType) => Keep("showInterstitial", eventType);
    public void showNativeAd(string eventType) => Keep("showNativeAd", eventType);
    public void showNativeAd2(string eventType, int x, int y, int w, int h) => Keep("showNativeAd2", eventType, x, y, w, h);
    public void showNativeAd3(string eventType) => Keep("showNativeAd3", eventType);
    public void hideNativeAd() => Keep("hideNativeAd");
    public void closeAd(string eventType) => Keep("closeAd", eventType);
    public void setNativeAdSize(int w, int h) => Keep("setNativeAdSize", w, h);

    public AdType hasRewardAd(string eventType)
    {
        Keep("hasRewardAd", eventType);
        return rewardAdLoaded ? AdType.Video : AdType.None;
    }

    public void showRewardAd(string eventType)
    {
        Keep("showRewardAd", eventType);
        ShowLoadedAd("OnAdVideoReward");
    }

    // A reward video played in an interstitial's place; it rewards only when one is loaded.
    public void showInterstitialVideoAd(string eventType)
    {
        Keep("showInterstitialVideoAd", eventType);
        ShowLoadedAd("OnAdIntersitialReward");
    }

    public bool includeAd() => Switch("includeAd");
    public bool adRemoved() => Switch("adRemoved");
    public bool showAdTip() => Switch("showAdTip");

    private bool Switch(string switchName)
    {
        Keep(switchName);
        return switchesOn.Contains(switchName);
    }

    // The prices the game's own purchases charge: 6 to remove ads, 3 for one split item.
    public float getNoAdAmount()
    {
        Keep("getNoAdAmount");
        return 6f;
    }

    public float getPayAmount()
    {
        Keep("getPayAmount");
        return 3f;
    }
}
