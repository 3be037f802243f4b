/*
 * Keeps one instance across scenes and drives Google in-app billing through the Prime31 GoogleIAB
 * plugin. Start initialises billing with key and subscribes the handlers; once billing is reported
 * supported, the five coin SKUs are queried. A successful coin purchase adds to the "TotalCoins"
 * balance, saves, then consumes the product. An "ads_remove" purchase, whether new or found in the
 * owned purchases, sets "no_ads" and hides the banner through AdsIntegration. Purchase is the
 * static call that starts buying a SKU.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class InAppPurchase : MonoBehaviour
{

    public static InAppPurchase Instance = null;

    public string key;

    /// <summary>
    /// A second copy, for example from reloading the scene that holds one, destroys itself, so the
    /// first instance stays the only one.
    /// </summary>
    void Awake()
    {
        //Check if instance already exists
        if (Instance != null)

            Destroy(gameObject);

        else
        {
            Instance = this;

            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        GoogleIAB.init(key);

        // These are static events, and the handlers are not removed anywhere here.
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;

        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
    }

    void billingSupportedEvent()
    {
        string[] skus =
        {
            "coins_10000",
            "coins_20000",
            "coins_30000",
            "coins_40000",
            "coins_50000"
        };
        // Only the coin SKUs are queried; "ads_remove" ownership is checked in the purchases list
        // that comes back with the result.
        GoogleIAB.queryInventory(skus);
    }


    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        foreach (GooglePurchase p in purchases)
        {
            // Re-applies the ad-free state each time the inventory query succeeds, so an earlier
            // purchase is restored.
            if (p.productId == "ads_remove")
            {
                PlayerPrefs.SetInt("no_ads", 1);
                AdsIntegration.Instance.HideBanner();
            }


        }

    }


    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        if (purchase.productId == "coins_10000")
        {
            // The coins are credited and saved before consumption is requested; consuming the
            // product lets the same coin pack be bought again.
            PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + 10000);
            PlayerPrefs.Save();
            GoogleIAB.consumeProduct(purchase.productId);
        }
        else if (purchase.productId == "coins_20000")
        {
            PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + 20000);
            PlayerPrefs.Save();
            GoogleIAB.consumeProduct(purchase.productId);

        }
        else if (purchase.productId == "coins_30000")
        {
            PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + 30000);
            PlayerPrefs.Save();
            GoogleIAB.consumeProduct(purchase.productId);

        }
        else if (purchase.productId == "coins_40000")
        {
            PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + 40000);
            PlayerPrefs.Save();
            GoogleIAB.consumeProduct(purchase.productId);

        }
        else if (purchase.productId == "coins_50000")
        {
            PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + 50000);
            PlayerPrefs.Save();
            GoogleIAB.consumeProduct(purchase.productId);

        }
        else if (purchase.productId == "ads_remove")
        {
            // This product is not consumed, so it stays owned and appears again in later inventory
            // queries.
            PlayerPrefs.SetInt("no_ads", 1);
            AdsIntegration.Instance.HideBanner();
        }
    }

    /// <summary>
    /// No branch acts here, because coins were already credited in purchaseSucceededEvent.
    /// </summary>
    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        if (purchase.productId == "coins_10000")
        {
        }
        else if (purchase.productId == "coins_20000")
        {

        }
        else if (purchase.productId == "coins_30000")
        {
        }
        else if (purchase.productId == "coins_40000")
        {

        }
        else if (purchase.productId == "coins_50000")
        {

        }
    }

    void purchaseFailedEvent(string error, int response)
    {


    }

    public static void Purchase(string sku)
    {
        GoogleIAB.purchaseProduct(sku);
    }
}
