/*
 * Tracks in-app purchase ownership in PlayerPrefs and forwards store calls to PluginManager's
 * iapPlugin. Callers pass key constants, which GetIAPID maps to numeric ID strings; purchases and
 * ownership checks use those IDs. Plugin events subscribed in Awake return prices into the prices
 * map, and successful purchases or restores set the owned flag and clear allGoods. allGoods holds
 * the still-locked goods, so CheckRights and SetRights only find something before any purchase
 * succeeds.
 */
using UnityEngine;
using System.Collections.Generic;

public class IapManager : MonoBehaviour
{
    private static IapManager _inst = null;

    public UnityEngine.Events.UnityAction onPurchaseItemsSuccess;
    /// <summary>
    /// If no instance exists yet, a new GameObject is created; AddComponent runs Awake, which
    /// stores the component in _inst and subscribes the plugin callbacks.
    /// </summary>
    public static IapManager instance
    {
        get
        {
            if (_inst == null)
            {
                GameObject go = new GameObject("[IapManager]");
                return go.AddComponent<IapManager>();
            }
            else
            {
                return _inst;
            }
        }
        set
        {
            _inst = value;
        }
    }

    private List<Goods> allGoods = new List<Goods>();
    private Dictionary<string, string> prices;

    /// <summary>
    /// True only when the full-version ID is marked bought in PlayerPrefs.
    /// </summary>
    public bool CheckADRights()
    {
        string iapID = GetIAPID(IAPID_FULLVERSION);

        if (IsBuy(iapID))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false while allGoods holds an entry of this type whose itemIdx equals idx + 1, and
    /// true otherwise; with the default idx of -1 the entry must have itemIdx 0.
    /// </summary>
    public bool CheckRights(ItemType type, int idx = -1)
    {
        foreach (Goods g in allGoods)
        {
            if (g.type == type && g.itemIdx == idx + 1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Unlocks the first matching entry by removing it from allGoods and writing 1 under
    /// "type_itemIdx" in PlayerPrefs; returns false when nothing matches.
    /// </summary>
    public bool SetRights(ItemType type, int idx = -1)
    {
        foreach (Goods g in allGoods)
        {
            if (g.type == type && g.itemIdx == idx + 1)
            {
                allGoods.Remove(g);
                PlayerPrefs.SetInt(type.ToString() + "_" + g.itemIdx.ToString(), 1);

                Debug.Log("SetRights for " + type.ToString()+ "_" + g.itemIdx.ToString());
                    
                // Returning right after Remove stops the foreach before it advances over the
                // changed list.
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Prices arrive only through OnIAPInfoGeted after GetIAPInfo, so this returns an empty string
    /// until the store has answered for that ID.
    /// </summary>
    public string GetIAPPrice(string iapKey)
    {
        var iapID = GetIAPID(iapKey);

        if (prices.ContainsKey(iapID))
        {
            return prices[iapID];
        }

        return string.Empty;
    }

    public const string IAPID_FULLVERSION = "IAPID_FULLVERSION";
    public const string IAPID_WHEEL = "IAPID_WHEEL";
    public const string IAPID_JUICE = "IAPID_JUICE";
    public const string IAPID_ICE = "IAPID_ICE";
    public const string IAPID_CAKE = "IAPID_CAKE";
    public const string IAPID_PIE = "IAPID_PIE";

    /// <summary>
    /// Maps the six key constants to "1" through "6", for example IAPID_CAKE gives "5"; any other
    /// key leaves ID as string.Empty.
    /// </summary>
    public string GetIAPID(string key)
    {
        string ID = string.Empty;

        switch (key)
        {
            case IAPID_FULLVERSION:
                ID = "1";

                break;
            case IAPID_WHEEL:
                ID = "2";
                break;
            case IAPID_JUICE:
                ID = "3";
                break;
            case IAPID_ICE:
                ID = "4";
                break;
            case IAPID_CAKE:
                ID = "5";
                break;
            case IAPID_PIE:
                ID = "6";
                break;
        }

        return ID;
    }

    /// <summary>
    /// Asks the plugin for details on all six IDs; each answer is stored by OnIAPInfoGeted.
    /// </summary>
    public void GetIAPInfo()
    {
        PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_FULLVERSION));
        PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_WHEEL));
        PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_JUICE));
        PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_ICE));
        PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_CAKE));
        PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_PIE));
    }

    public void CheckIAP()
    {
        PluginManager.Instance.iapPlugin.CheckIAP();
    }

    public void UseRedemptionCode(string code)
    {
        PluginManager.Instance.iapPlugin.UseRedemptionCode(code);
    }

    public void CopyToClip(string msg)
    {
        PluginManager.Instance.iapPlugin.CopyToClip(msg);
    }

    public bool SwitchState(string switchName)
    {
        return PluginManager.Instance.iapPlugin.SwitchState(switchName);
    }
    public bool GoWechat()
    {
        return PluginManager.Instance.iapPlugin.GoWechat();
    }
    /// <summary>
    /// Skips the request when the full version is already owned, so a bought item is not purchased
    /// twice.
    /// </summary>
    public void BuyAll()
    {
        string iapID = GetIAPID(IAPID_FULLVERSION);
        if (IsBuy(iapID))
        {
            return;
        }
        PluginManager.Instance.iapPlugin.PurchaseById(iapID, SkuType.Managed, 1, string.Empty, string.Empty);
    }

    public void BuyItems()
    {
    }

    public void BuyFullVersion()
    {
        string iapID = GetIAPID(IAPID_FULLVERSION);
        if (IsBuy(iapID))
        {
            return;
        }
        PluginManager.Instance.iapPlugin.PurchaseById(iapID, SkuType.Managed, 12, "解锁全部",  "解锁全部");	  
    }
    public bool isBuyFullversion()
    {
        string iapID = GetIAPID(IAPID_FULLVERSION);
        return IsBuy(iapID);
    }

    /// <summary>
    /// Ownership is checked under both the raw key and its mapped ID, so a flag stored under either
    /// blocks the purchase. A key GetIAPID does not know maps to an empty ID, which matches no
    /// case, so nothing is bought.
    /// </summary>
    public void BuyItem(string iapid)
    {
        string iapID = GetIAPID(iapid);
        if (IsBuy(iapid) || IsBuy(iapID))
        {
            return;
        }
        switch (iapID)
        {
            case "1":
                PluginManager.Instance.iapPlugin.PurchaseById(iapID, SkuType.Managed, 12, "解锁全部", "解锁全部");	  
                break;
            case "2":
                PluginManager.Instance.iapPlugin.PurchaseById(iapID, SkuType.Managed, 3, "解锁51到60", "解锁51到60");
				break; 
            case "3":
                PluginManager.Instance.iapPlugin.PurchaseById(iapID, SkuType.Managed, 3, "解锁61都70", "解锁61都70");
				break; 
            case "4":
                PluginManager.Instance.iapPlugin.PurchaseById(iapID, SkuType.Managed, 3, "解锁71到80", "解锁71到80");
				break; 
            case "5":
                PluginManager.Instance.iapPlugin.PurchaseById(iapID, SkuType.Managed, 3, "解锁81到90", "解锁81到90");
				break; 
            case "6":
                PluginManager.Instance.iapPlugin.PurchaseById(iapID, SkuType.Managed, 3, "解锁91到100", "解锁91到100");
				break; 
        }
    }

    /// <summary>
    /// Takes a key, not an ID, and checks the flag stored under its mapped ID.
    /// </summary>
    public bool isBuyItem(string iapID)
    {
        string iapid = GetIAPID(iapID);
        return IsBuy(iapid);
    }
    /// <summary>
    /// Uses the full-version ID, so transport ownership and full-version ownership share one
    /// PlayerPrefs flag.
    /// </summary>
    public void BuyTransport()
    {
        string iapID = GetIAPID(IAPID_FULLVERSION);
        if (IsBuy(iapID))
        {
            return;
        }
        PluginManager.Instance.iapPlugin.PurchaseById(iapID, SkuType.Managed, 3, "解锁交通工具", "解锁交通工具模块");	  
    }
    public bool isBuyTransport()
    {
        string iapID = GetIAPID(IAPID_FULLVERSION);
        return IsBuy(iapID);
    }

    public void BuyNoads()
    {
        var iapID = GetIAPID(string.Empty);
        if (IsBuy(iapID))
        {
            return;
        }
        PluginManager.Instance.iapPlugin.PurchaseById(iapID, SkuType.Managed, 6, "移除强制广告", "付费6元移除强制广告");	  
    }
    /// <summary>
    /// Reads the same flag that BuyNoads checks before purchasing.
    /// </summary>
    public bool isBuyNoads()
    {
        var iapID = GetIAPID(string.Empty);
        return IsBuy(iapID);
    }

    public void Restore()
    {
        PluginManager.Instance.iapPlugin.RestoreAllPurchases();
    }

    /// <summary>
    /// A second IapManager destroys itself, so only the first instance survives scene loads and
    /// subscribes to plugin events. prices is created here, so GetIAPPrice and OnIAPInfoGeted need
    /// Awake to have run.
    /// </summary>
    private void Awake()
    {
        if (_inst != null)
        {
            Destroy(gameObject);
            return;
        }

        _inst = this;
        DontDestroyOnLoad(gameObject);

        InitGoods();
        InitIapCallback();

        prices = new Dictionary<string, string>();
    }

    /// <summary>
    /// If the full version is already owned, allGoods stays empty, so CheckRights then returns true
    /// for every type.
    /// </summary>
    private void InitGoods()
    {
        var iapID = GetIAPID(IAPID_FULLVERSION);

        allGoods.Clear();

        if (IsBuy(iapID))
        {
            return;
        }

        Goods goods1 = new Goods(ItemType.eAll, -1, GetIAPID(IAPID_FULLVERSION), false);
        allGoods.Add(goods1);

    }

    private void InitIapCallback()
    {
        PluginManager.Instance.OnIAPInfoGetedEvent += OnIAPInfoGeted;
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnPurchaseFailedEvent += OnPurchaseFailed;
        PluginManager.Instance.OnRestoreFailedEvent += OnRestoreFailed;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnRestoreSuccessEvent += OnRestoreSuccess;
        PluginManager.Instance.OnRestoreCancelledEvent += OnRestoreCancelled;
        PluginManager.Instance.OnNoRestoreEvent += OnNoRestore;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
        PluginManager.Instance.OnProductsNotReadyEvent += OnProductsNotReady;
    }

    /// <summary>
    /// A missing key reads as 0, and any nonzero stored value counts as bought.
    /// </summary>
    private bool IsBuy(string iapId)
    {
        bool isBuy = false;

        if (PlayerPrefs.GetInt(iapId, 0) == 0)
            isBuy = false;
        else
            isBuy = true;

        return isBuy;


    }


    /// <summary>
    /// The flag is written before onPurchaseItemsSuccess runs, so listeners that query IsBuy
    /// already see the purchase.
    /// </summary>
    private void SetBuy(string iapId)
    {
        PlayerPrefs.SetInt(iapId, 1);

        if (onPurchaseItemsSuccess != null)
        {
            onPurchaseItemsSuccess();
        }
    }

    private void OnIAPInfoGeted(string iapID, string price)
    {
        Debug.Log("unity iap: " + iapID + ", price: " + price);

        // The indexer overwrites any earlier price reported for the same ID.
        prices[iapID] = price;
    }

    /// <summary>
    /// Clearing allGoods after any successful purchase makes CheckRights return true for
    /// everything, and SetRights then finds nothing to remove.
    /// </summary>
    private void OnPurchaseSuccess(string iapId)
    {
        SetBuy(iapId);
        allGoods.Clear();
    }

    private void OnPurchaseFailed(string iapId)
    {
    }

    private void OnPurchaseCancelled(string iapId)
    {
    }

    private void OnRestoreFailed(string iapId)
    {
    }

    /// <summary>
    /// Marks every returned ID as bought; a null or empty array marks nothing, but allGoods is
    /// still cleared.
    /// </summary>
    private void OnRestoreQuerySuccess(string[] iapIds)
    {
        Debug.Log("恢复购买成功");
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                var iapId = iapIds[i];
                SetBuy(iapId);
            }
        }

        allGoods.Clear();
    }

    private void OnRestoreSuccess(string iapId)
    {
        Debug.Log("恢复购买成功！");
    }

    private void OnRestoreCancelled(string iapId)
    {
    }

    private void OnNoRestore()
    {
    }

    private void OnProductRequestBegin()
    {
    }

    private void OnProductRequestEnd()
    {
    }

    private void OnProductsNotReady()
    {
    }
}
