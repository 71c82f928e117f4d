using System.Collections.Generic;
using Billing;
using UnityEngine;

/// <summary>
/// In-app purchase of the unlock for days 2-7, over the platform's app store. Tells the store
/// screen (UIStore) of the price, a purchase and any failure.
/// </summary>
public class StoreController : MonoBehaviour
{
    public const string UNLOCK_PRODUCT_ID = "unlock_days";

    public static bool IsPending { get; set; }
    /// <summary>
    /// True once the store knows the unlock product and its price.
    /// </summary>
    public static bool Inititated { get; set; }

    public UIStore uiStore;

    private string unlockPrice = string.Empty;

    void Start()
    {
        AppStore.Initialize(new[] { UNLOCK_PRODUCT_ID }, OnInitialized);
    }

    private void OnInitialized(Dictionary<string, string> prices)
    {
        if (prices.TryGetValue(UNLOCK_PRODUCT_ID, out unlockPrice))
        {
            Inititated = true;
            uiStore.HandleUnlockBtn();
        }
    }

    public string GetUnlockPrice()
    {
        return unlockPrice;
    }

    public void BuyUnlockLevels()
    {
        AppStore.Purchase(UNLOCK_PRODUCT_ID, OnPurchased, OnPurchaseFailed);
    }

    /// <summary>
    /// Unlocks only what the store reports as bought before.
    /// </summary>
    public void RestorePurchases()
    {
        AppStore.RestoreTransactions(OnPurchased, restored => Debug.Log("Restore finished: " + restored));
    }

    private void OnPurchased(string productId)
    {
        if (productId != UNLOCK_PRODUCT_ID)
        {
            return;
        }
        IsPending = false;
        uiStore.PurchasedUnlock();
        FacebookManager.Instance.LogPurchaseIAP();
    }

    private void OnPurchaseFailed(string productId, string reason)
    {
        IsPending = false;
        uiStore.ShowErrorMsg(reason);
        uiStore.HandleUnlockBtn();
    }
}
