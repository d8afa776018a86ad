// Stand-in for the app store behind UnityEngine.Purchasing. No store can be reached here: every
// purchase answers unpaid (cancelled).
using System;
using StandIn;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }

    public static class AppStore
    {
        /// <summary>Buys a product; the failure (cancelled) comes next frame.</summary>
        public static void InitiatePurchase(string productId, Action<string> onPurchased, Action<PurchaseFailureReason> onFailed) =>
            Engine.Post(() => onFailed?.Invoke(PurchaseFailureReason.UserCancelled));
    }
}
