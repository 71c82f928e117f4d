/*
 * Shows short text toasts on one shared object. Show waits until no dialogue or evaluation modal
 * is open, then sets the text and restarts the hide timer. The timer closes the toast after two
 * real-time seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ToastSystem : MonoBehaviour
{
    public static ToastSystem instance;
    public GameObject toastObj;
    public Text toastText;
    float showTime = 2f;

    void Awake()
    {
        if(instance != null && instance != this) 
        {
            Destroy(gameObject);
        } else {
            instance = this;
        }
    }

    void Start()
    {
        toastObj.SetActive(false);
    }

    void Update()
    {
    }

    public void AddNewToast(string text) {
        StartCoroutine(Show(text));
    }

    private IEnumerator HideToast() {
        // Toasts share one object; each new toast restarts this timer, so the newest text shows
        // its full time.
        if (DialogueSystem.instance.IsShowing || UIModalEvaluation.instance.IsShowing) {
            toastObj.SetActive(false);
        }
        // Real time is used, so toasts still close while the time scale is 0.
        yield return new WaitForSecondsRealtime(showTime);
        toastObj.SetActive(false);
    }

    private IEnumerator Show(string text) {
        while (DialogueSystem.instance.IsShowing || UIModalEvaluation.instance.IsShowing) {
            yield return null;
        }
        toastObj.SetActive(true);
        toastText.text = text;
        // Both calls use the string form, because StopCoroutine by name only stops coroutines that
        // were started by name.
        StopCoroutine("HideToast");
        StartCoroutine("HideToast");
    }
}
