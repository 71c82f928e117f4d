/*
 * Keeps a scrolling log of issued commands. AddLog instantiates the LogItem prefab loaded in Start
 * and parents it under content. Show and Hide toggle the panel and pause or resume the game
 * through PauseMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogController : MonoBehaviour {

    public static LogController instance;
    public GameObject panel;
    public GameObject content;
    private ScrollRect scrollArea;
    private LogItem LogItemContainer;
    private List<LogItem> logList = new List<LogItem>();

    public bool IsShowing {get; set;}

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
        LogItemContainer = Resources.Load<LogItem>("UI/LogItem");
        scrollArea = panel.transform.Find("Panel").Find("Scroll View").GetComponent<ScrollRect>();
    }

    // Update is called once per frame
    void Update()
    {   
    }

    public void AddLog(string commandName)
    {
        LogItem newLog = Instantiate(LogItemContainer);
        newLog.SetItem(commandName);
        logList.Add(newLog);
        // Passing false keeps the item's local transform values instead of preserving its world
        // position under the new parent.
        newLog.transform.SetParent(content.transform, false);
    }

    public void ClearLog()
    {
        // Destroys the item objects under content; logList is not cleared here.
        foreach (Transform child in content.transform) {
            GameObject.Destroy(child.gameObject);
        }
    }

    public void Show() 
    {
        UICommands.instance.Hide();
        IsShowing = true;
        panel.SetActive(true);
        // A normalized position of 0 is the bottom of the scroll range.
        scrollArea.verticalNormalizedPosition = 0f;
        PauseMenu.instance.Pause();
    }

    public void Hide() 
    {
        panel.SetActive(false);
        IsShowing = false;
        PauseMenu.instance.Resume();
    }

    public void PlaySound() {
        AudioManager.instance.Play(AudioType.Click);
    }
}
