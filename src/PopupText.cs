/*
 * Shows a floating number that drifts upward and then destroys itself. SetText colours the number
 * by its sign and sets the cause text. The coroutine started in Start then reads the amount to
 * choose between a short run and a longer, enlarged one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopupText : MonoBehaviour
{
    public TextMeshProUGUI causeText, damageText;
    RectTransform rt;
    int amount;
    bool resizedText;
    bool forceLarge = false;

    void Start()
    {
        rt = GetComponent<RectTransform>();
        StartCoroutine(DestroyObj());
    }

    public void SetText(int amt, string cause, bool large)
    {   
        forceLarge = large;
        amount = amt;
        if (amt > 0) {
            damageText.color = new Color32(60, 160, 110,255);
            damageText.text = "+" +  amt.ToString();
        }
        else if (amt == 0) {
            damageText.color = new Color32(150, 150, 150,255);
            damageText.text = amt.ToString();
        }
        else {
            damageText.text = amt.ToString();
            damageText.color = new Color32(220, 85, 85,255);
        }
        causeText.text = cause;
        if (rt != null)
        {   
            // SetText runs right after Instantiate, before Start, so rt is usually still null at
            // this point.
            rt.localScale = rt.localScale + new Vector3(0.1f, 0.1f, 0.1f);
        }
    }

    IEnumerator DestroyObj()
    {
        int length = 20;
        // && binds tighter than ||, so forceLarge alone is enough; e.g. an amount of -15 or a
        // forced flag gives fonts 10 points larger and 40 frames, while an amount of 10 gives 20
        // frames.
        if (amount != 0 && Mathf.Abs(amount) > 10 && !resizedText || forceLarge) {
            damageText.fontSize = damageText.fontSize + 10;
            causeText.fontSize = causeText.fontSize + 10;
            resizedText = true;
            length = 40;
        }
        for (int i = 0; i < length; i++)
        {
            if (i < 3) rt.localScale = rt.localScale + new Vector3(0.02f, 0.02f, 0.02f);
            // The text rises 1.5 units each frame, e.g. 30 units over a 20-frame run.
            rt.anchoredPosition = rt.anchoredPosition + new Vector2(0, 1.5f);
            yield return null;
        }
        Destroy(this.gameObject);
    }
}
