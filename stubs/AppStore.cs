// Stand-in for the platform app store's in-app billing, which can't be had here. It lists every
// product the game asks for at one catalogue price and answers on a later frame, as a store would.
// A purchase is declined unless a test has called PayNextPurchase; nothing else makes it pay.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Billing
{
    public static class AppStore
    {
        static readonly HashSet<string> bought = new HashSet<string>();
        static bool payNext;

        /// <summary>The catalogue price shown for a product.</summary>
        public static string Price { get; set; } = "$2.99";

        /// <summary>For a test's own call only: the next purchase goes through.</summary>
        public static void PayNextPurchase() => payNext = true;

        /// <summary>Answers with each product's price.</summary>
        public static void Initialize(IEnumerable<string> productIds, Action<Dictionary<string, string>> onInitialized)
        {
            var prices = productIds.ToDictionary(id => id, id => Price);
            Engine.Later(() => onInitialized(prices));
        }

        public static void Purchase(string productId, Action<string> onPurchased, Action<string, string> onFailed)
        {
            bool paid = payNext;
            payNext = false;
            Engine.Later(() =>
            {
                if (!paid)
                {
                    onFailed(productId, "The payment was declined.");
                    return;
                }
                bought.Add(productId);
                onPurchased(productId);
            });
        }

        /// <summary>Reports each product bought before, then that the restore is over.</summary>
        public static void RestoreTransactions(Action<string> onRestored, Action<bool> onFinished)
        {
            var owned = bought.ToList();
            Engine.Later(() =>
            {
                foreach (string id in owned) onRestored(id);
                onFinished(true);
            });
        }
    }
}
