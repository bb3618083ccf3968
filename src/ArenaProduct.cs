/*
 * Data for one arena shop product: which medal it costs, how much, what it grants and the buy
 * count.
 */
using UnityEngine;

public class ArenaProduct {
    public enum PayType : int {
        silver,
        gold
    }
    public enum ProductType : int {
        none = -1,
        exp,
        pick,
        legendMon
    }

    public string productID;
    public PayType payType;
    public ProductType productType;
    public int needMoney;
    public int buyNumber;
}
