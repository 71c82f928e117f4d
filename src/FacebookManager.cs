/*
 * Keeps one Facebook SDK component alive across scenes. It initialises the SDK or reports app
 * activation on creation and on each resume, stops game time while the SDK hides the game, and
 * logs the unlock purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FacebookManager : MonoBehaviour {

  private static FacebookManager _instance;
  /// <summary>
  /// The first access creates the GameObject. AddComponent runs Awake immediately, which sets
  /// _instance before it is returned.
  /// </summary>
  public static FacebookManager Instance {
    get {
      if (_instance == null) {
        GameObject FBManager = new GameObject("FBManager");
        FBManager.AddComponent<FacebookManager>();
      }
      return _instance;
    }
  }

  private void Awake() {
    DontDestroyOnLoad(gameObject);
    _instance = this;

    if (!FB.IsInitialized) {
      FB.Init(InitCallback, OnHideUnity);
    } else {
      FB.ActivateApp();
    }
  }

  private void InitCallback() {
    if (FB.IsInitialized) {
      FB.ActivateApp();
    } else {
      Debug.Log("Failed to Initialize the Facebook SDK");
    }
  }

  /// <summary>
  /// Hide callback passed to FB.Init: 0 stops scaled time while the game is hidden, and 1 restarts
  /// it.
  /// </summary>
  private void OnHideUnity(bool isGameShown) {
    if (!isGameShown) {
      Time.timeScale = 0;
    } else {
      Time.timeScale = 1;
    }
  }

  void OnApplicationPause(bool pauseStatus) {
    // pauseStatus is false on resume. If the SDK is not initialised yet, Init is called again with
    // a callback that then activates the app.
    if (!pauseStatus) {
      if (FB.IsInitialized) {
        FB.ActivateApp();
      } else {
        //Handle FB.Init
        FB.Init(() => {
          FB.ActivateApp();
        });
      }
    }
  }

  public void LogPurchaseIAP() {
    Dictionary<string, object> tutParams = new Dictionary<string, object>();
    tutParams["resusdays_unlock"] = "com.peltalin.resusdays.unlock";
    FB.LogPurchase(2.99f, "USD", tutParams);
  }
}
