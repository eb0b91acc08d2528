using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the coin packs, the ad removal and energy bars through the store. Goods are given only when
/// the store answers that the purchase was paid.
/// </summary>
public class InAppPurchaseScript : MonoBehaviour
{
    public static InAppPurchaseScript Instance;

    //Coin packs 1 to 7, in the order of Mainmenu.BuyCoins and BundlePrices
    public string[] coinPackIds = { "coins1000", "coins1600", "coins3000", "coins7000", "coins15000", "coins40000", "coins100000" };
    public int[] coinPackAmounts = { 1000, 1600, 3000, 7000, 15000, 40000, 100000 };
    public string[] coinPackPrices = { "¥6", "¥8", "¥12", "¥25", "¥45", "¥98", "¥198" };
    public string removeAdsId = "removeads";
    public string removeAdsPrice = "¥12";
    public string energyBarId = "energybar";
    public string energyBarPrice = "¥1";

    void Awake()
    {
        Instance = this;
        for (int i = 0; i < coinPackIds.Length; i++)
        {
            Store.AddProduct(coinPackIds[i], coinPackPrices[i]);
        }
        Store.AddProduct(removeAdsId, removeAdsPrice);
        Store.AddProduct(energyBarId, energyBarPrice);
    }

    void Start()
    {
        if (FindObjectOfType<Mainmenu>() != null)
        {
            InitializeMetadata();
        }
    }

    public void Buy1000Coins() { BuyCoinPack(0); }
    public void Buy1600Coins() { BuyCoinPack(1); }
    public void Buy3000Coins() { BuyCoinPack(2); }
    public void Buy7000Coins() { BuyCoinPack(3); }
    public void Buy15000Coins() { BuyCoinPack(4); }
    public void Buy40000Coins() { BuyCoinPack(5); }
    public void Buy100000Coins() { BuyCoinPack(6); }

    void BuyCoinPack(int pack)
    {
        if (Store.InitiatePurchase(coinPackIds[pack]) == PurchaseResult.Paid)
        {
            PlayerPrefs.SetInt("PlayerCurrency", PlayerPrefs.GetInt("PlayerCurrency") + coinPackAmounts[pack]);
            FindObjectOfType<Mainmenu>().UpdateMM();
        }
    }

    public void BuyRemoveAds()
    {
        if (Store.InitiatePurchase(removeAdsId) == PurchaseResult.Paid)
        {
            PlayerPrefs.SetInt("RemoveAds", 1);
        }
    }

    // Energy bars bought in the energy panel's in-app preview.
    public void BuyProduct(int bars)
    {
        if (Store.InitiatePurchase(energyBarId) == PurchaseResult.Paid)
        {
            FindObjectOfType<EnergyRefiller>().PurchaseEnergyAmount(bars);
        }
    }

    // Each coin pack's price into the shop's bundle texts.
    public void InitializeMetadata()
    {
        Mainmenu menu = FindObjectOfType<Mainmenu>();
        for (int i = 0; i < menu.BundlePrices.Count && i < coinPackIds.Length; i++)
        {
            menu.BundlePrices[i].text = Store.WithID(coinPackIds[i]).localizedPriceString;
        }
    }
}
