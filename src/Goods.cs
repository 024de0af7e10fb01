/*
 * Plain data holder for a shop item: its type, index, in-app purchase id and bought flag, all set
 * by the one constructor.
 */
using UnityEngine.UI;


public class Goods {

    public ItemType type;


    public int itemIdx = -1;
    public string iapId = string.Empty;

    public bool isBuy = false;


    public Goods(ItemType type, int itemIdx, string iapId, bool isBuy)
    {   
        this.type = type;
        this.itemIdx = itemIdx;
		this.iapId = iapId;
		this.isBuy = isBuy;
    }
}
