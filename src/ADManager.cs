/*
 * Wraps the native ad adapter in one lazily created shared object, so game code can request
 * banner, native, interstitial and rewarded ads and read ad-removal and pricing values without
 * testing the platform itself. Every method first checks Application.platform. On Android or iOS
 * it forwards to AdAdapter.getInstance(). In the macOS editor and on any other platform it does
 * nothing, and the queries return false or 0. showRewardAd is the only show call that checks
 * availability before showing.
 */
using UnityEngine;

public class ADManager
{
    /// <summary>
    /// Stays null until the first read of instance creates it, and every later read returns that
    /// same object.
    /// </summary>
    private static ADManager _instance;
    public ADManager() { }
    public static ADManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ADManager();
            }
            return _instance;
        }
    }

    /**
	 * 小原生广告
	 */
    public void ShowNativeIconAD(Rect rect)
    {
        // Position and size are cast to int, which truncates toward zero: a rect at (10.7, 20.2)
        // with size 100.9×50.5 is sent as 10, 20, 100, 50. The event name sent with it is always
        // "icon".
        if (Application.platform == RuntimePlatform.OSXEditor)
        {

        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            AdAdapter.getInstance().showNativeIconAd("icon", (int)rect.position.x, (int)rect.position.y, (int)rect.width, (int)rect.height);
        }
    }
    public void HideNativeIconAD()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {

        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            AdAdapter.getInstance().hideNativeIconAd();
        }
    }
    /**
	 * banner广告*/
    public void Showbanner()
    {//显示banner
        // The banner is always requested at the adapter's LEFT_BOTTOM position under the "main"
        // event, and no parameter can change either.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {


        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            AdAdapter.getInstance().showBanner(AdAdapter.POSITION.LEFT_BOTTOM, "main");

        }
    }

    public void Hidebanner()
    {//隐藏banner
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

        }
    }

    /**
	 * 激励视频广告
	 * eventType为广告所属的事件类型，默认为“free”代表免费。这个参数主要用于后经分离数据，如果不想分析可以不理会
	 */
    public bool HasRewardAd(string eventType = "free")//判断有没有激励视频广告
    {
        // On Android or iOS this is true whenever the adapter reports any ad type other than
        // AdType.None for the event. On every other platform, including the macOS editor, control
        // reaches the final return false.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (AdAdapter.getInstance().hasRewardAd(eventType) != AdAdapter.AdType.None)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public void showRewardAd(string eventType = "free")//显示多奖励视频广告
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Availability is checked first, so when no rewarded ad is ready nothing is shown and
            // the caller gets no signal. Callers that need to know can ask HasRewardAd beforehand.
            if (AdAdapter.getInstance().hasRewardAd(eventType) != AdAdapter.AdType.None)
            {
                AdAdapter.getInstance().showRewardAd(eventType);
            }
        }
    }

    /**
	 * 插入广告
	 * eventType：【main】进入游戏时刷新屏幕【shop】【serverMenu】【mainGameStart】【mainGameEnd】
	 */
    public void showInterstital(string eventType = "main")//显示插屏广告
    {
        // Unlike showRewardAd, no availability check is made here, and the event name, "main" by
        // default, goes straight to the adapter.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {

        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdAdapter.getInstance().showInterstitial(eventType);
        }

    }

    private void DG()
    {

    }

    /**
	 * 	判断是否赠送广告，如果赠送，跳过所有广告显示
	 */
    public bool IncludeAd()
    {
        // Off-device this reports false, so ad-gifting stays off in the editor. On devices the
        // adapter's value is returned unchanged.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return false;
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return AdAdapter.getInstance().includeAd();
        }
        return false;
    }

    /**
	 * 是否已经没有广告
	 */
    public bool AdRemoved()
    {
        // Off-device ads are reported as not removed, so the shop popup hides its removal hint in
        // the editor.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return false;
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return AdAdapter.getInstance().adRemoved();
        }
        return false;
    }
    /**
	 * 是否显示移除广告提示（屏蔽广告随机插入提示文字内容）
	 */
    public bool ShowAdTip()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return false;
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return AdAdapter.getInstance().showAdTip();
        }
        return false;
    }

    /**
	 * 移除广告的付费金额
	 */
    public float GetNoAdAmount()
    {
        // Returns 0.0 off-device, and the shop popup then builds its removal price text from that
        // 0.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return 0.0f;
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return AdAdapter.getInstance().getNoAdAmount();
        }
        return 0.0f;
    }

    /**
	 * 拆分计费点
	 */
    public float GetPayAmount()
    {
        // Follows the same platform rule as GetNoAdAmount: the value is 0.0 unless the adapter is
        // reached.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return 0.0f;
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return AdAdapter.getInstance().getPayAmount();
        }
        return 0.0f;
    }

    /**
	 * 原生自己刷新【宣传】
	 */
    public void ShowNativeAd(string eventType)
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {

        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdAdapter.getInstance().showNativeAd(eventType);
        }
    }
    /**
	 * 其他游戏【游戏结束刷新】
	 */
    public void ShowNativeAd2(string eventType, Rect rect)
    {
        // As in ShowNativeIconAD, the rect is truncated to whole numbers before it is sent along
        // with the caller's event name.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {

        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdAdapter.getInstance().showNativeAd2(eventType, (int)rect.position.x, (int)rect.position.y, (int)rect.width, (int)rect.height);
        }
    }
    /**
	 * 原生自己刷新【关卡结束时显示 横版 竖版自适应】
	 */
    public void ShowNativeAd3(string eventType)
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {

        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdAdapter.getInstance().showNativeAd3(eventType);
        }
    }
    /**
	 * 关闭原生广告
	 */
    public void HideNativeAd()
    {
        // The icon ad from ShowNativeIconAD has its own hide call, HideNativeIconAD.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {

        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdAdapter.getInstance().hideNativeAd();
        }
    }
    /**
	 * 激励视频当做插件使用的接口[需要玩家有看满广告的行为]
	 */
    public void ShowInterstitialVideoAd(string eventType = "main")
    {
        // The default event is "main", as in showInterstital, and no availability check is made
        // before forwarding.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdAdapter.getInstance().showInterstitialVideoAd(eventType);
        }
    }
    /**
	 * 关闭广告 eventtype 事件类型：NativeIconAD
	 */
    public void CloseAd(string eventType)
    {
        // The event name is passed through without validation, so how an unknown name is handled
        // depends on the adapter.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdAdapter.getInstance().closeAd(eventType);
        }
    }
    /**
	 * 设置NAVIVE AD的尺寸
	 */
    public void SetNativeAdSize(int w, int h)
    {
        // Width and height are forwarded unchecked, so zero or negative values reach the adapter
        // as given.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {

        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdAdapter.getInstance().setNativeAdSize(w, h);
        }
    }
}
