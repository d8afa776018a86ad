// Stand-in for the app store behind UnityEngine.Purchasing. No store can be reached here: every
// purchase answers unpaid (cancelled), except a product that a test itself marks as approved.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }

    public static class AppStore
    {
        static readonly HashSet<string> s_Approved = new HashSet<string>();

        /// <summary>For a test: the next purchase of this product succeeds.</summary>
        public static void ApproveForTest(string productId) => s_Approved.Add(productId);

        /// <summary>Buys a product; the answer (success and receipt, or the failure) comes next frame.</summary>
        public static void InitiatePurchase(string productId, Action<string> onPurchased, Action<PurchaseFailureReason> onFailed)
        {
            bool paid = s_Approved.Remove(productId);
            Engine.Post(() =>
            {
                if (paid) onPurchased?.Invoke("receipt-" + productId + "-" + Guid.NewGuid().ToString("N"));
                else onFailed?.Invoke(PurchaseFailureReason.UserCancelled);
            });
        }
    }
}
