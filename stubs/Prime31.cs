// Stand-in for the Prime31 plugins: Facebook sharing and sign-in (FacebookAndroid, FacebookManager) and Google Play billing
// (GoogleIAB, GoogleIABManager). Not Prime31's code; only the members the game calls. Sign-in opens a session at once and
// the share dialog prints what it would post. Billing answers unpaid: a purchase fails, unless a test's own call sets pays.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public class P31Error { }

    public static class FacebookManager
    {
        public static event Action<P31Error> loginFailedEvent;
        public static event Action sessionOpenedEvent;
        public static event Action<string> shareDialogSucceededEvent;
        public static event Action<P31Error> shareDialogFailedEvent;

        internal static void SessionOpened() { if (sessionOpenedEvent != null) sessionOpenedEvent(); }
        internal static void Shared(string postId) { if (shareDialogSucceededEvent != null) shareDialogSucceededEvent(postId); }
    }

    public static class FacebookAndroid
    {
        static bool session;

        public static void init() { }
        public static bool isSessionValid() { return session; }

        public static void loginWithReadPermissions(string[] permissions)
        {
            session = true;
            FacebookManager.SessionOpened();
        }

        public static void showFacebookShareDialog(Dictionary<string, object> parameters)
        {
            Console.WriteLine("Facebook share: " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
            FacebookManager.Shared("post");
        }
    }

    public class GooglePurchase
    {
        public string productId;
    }

    public class GoogleSkuInfo { }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;

        internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void InventoryQueried(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
        internal static void Purchased(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
        internal static void Consumed(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
        internal static void PurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
    }

    public static class GoogleIAB
    {
        static readonly List<string> owned = new List<string>();

        /// <summary>Only a test's own call sets it; no start, setting or host command can.</summary>
        internal static bool pays;

        // The store answers in a later frame, as the real plugin does.
        public static void init(string publicKey) { Engine.Later(GoogleIABManager.BillingSupported); }

        public static void queryInventory(string[] skus)
        {
            GoogleIABManager.InventoryQueried(owned.Select(p => new GooglePurchase { productId = p }).ToList(),
                skus.Select(s => new GoogleSkuInfo()).ToList());
        }

        public static void purchaseProduct(string sku)
        {
            if (!pays)
            {
                GoogleIABManager.PurchaseFailed("Not paid: " + sku, 1);
                return;
            }
            owned.Add(sku);
            GoogleIABManager.Purchased(new GooglePurchase { productId = sku });
        }

        public static void consumeProduct(string sku)
        {
            if (owned.Remove(sku)) GoogleIABManager.Consumed(new GooglePurchase { productId = sku });
        }
    }
}
