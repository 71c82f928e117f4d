/*
 * Runs the store screen for the level unlock purchase. HandleUnlockBtn sets the button's label and
 * clickability by priority: unlocked, purchase pending, store ready with its price, else still
 * fetching. UnlockStart marks the purchase pending before asking StoreController to buy, and
 * PurchasedUnlock saves the unlock flag, refreshes the button and shows a thank-you. The restore
 * button is shown only on the iPhone player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIStore : MonoBehaviour
{
    public Button unlockBtn;
    public Text unlockBtnText;
    public GameObject restore;
    public GameObject thanksMsg;

    public GameObject overlay;

    public GameObject errorPanel;
    public Text errorMsg;
    public Text priceText;
    public StoreController store;

    private bool priceGot;

    private void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            restore.SetActive(true);
        }
        HandleUnlockBtn();
    }

    public void HandleUnlockBtn()
    {
        // The order matters: a saved unlock wins over a pending flag, and a pending purchase hides
        // the price even when the store is ready.
        if (PlayerPrefsController.GetUnlock())
        {
            unlockBtnText.text = "UNLOCKED";
            unlockBtn.interactable = false;
        }
        else if (StoreController.IsPending)
        {
            unlockBtnText.text = "Pending";
            unlockBtn.interactable = false;
        }
        else if (StoreController.Inititated)
        {
            unlockBtnText.text = store.GetUnlockPrice();
            unlockBtn.interactable = true;
        }
        else
        {
            unlockBtnText.text = "Fetching...";
            unlockBtn.interactable = false;
        }
    }

    public void UnlockStart()
    {
        AudioManager.instance.Play(AudioType.Click);
        // Set before the purchase call so the button is disabled at once and can't be pressed
        // twice.
        StoreController.IsPending = true;
        HandleUnlockBtn();

        store.BuyUnlockLevels();
    }

    public void PurchasedUnlock()
    {
        PlayerPrefsController.SetUnlock(true);
        // Runs after SetUnlock, so the button now reads UNLOCKED and stays disabled.
        HandleUnlockBtn();
        ShowThankMsg();
    }

    public void RestorePurchase()
    {
        AudioManager.instance.Play(AudioType.Click);
        //iOS only
        store.RestorePurchases();
    }

    public void ShowThankMsg()
    {
        overlay.SetActive(true);
        thanksMsg.SetActive(true);
        AudioManager.instance.Play(AudioType.Magic1);
    }

    public void HideThankMsg()
    {
        overlay.SetActive(false);
        thanksMsg.SetActive(false);
        AudioManager.instance.Play(AudioType.Click);
    }

    public void MainMenu()
    {
        AudioManager.instance.Play(AudioType.Click);
        SceneManager.LoadScene("Menu");
    }

    public void ShowErrorMsg(string msg)
    {
        AudioManager.instance.Play(AudioType.Error);
        errorMsg.text = msg;
        // The overlay sits behind the error panel, and HideErrorMsg turns both off.
        overlay.SetActive(true);
        errorPanel.SetActive(true);
    }

    public void HideErrorMsg()
    {
        errorPanel.SetActive(false);
        overlay.SetActive(false);
        AudioManager.instance.Play(AudioType.Click);
    }
}
