/*
 * Spawns a PopupText for a command's effect near the character who performed it. The command name
 * picks the anchor point, and a random offset is added before the point is converted to screen
 * space. Single-dose medications get the large text style.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupTextController : MonoBehaviour {
    public static PopupTextController instance;
    PopupText popupText;
    public GameObject parent;
    public Transform airwayPos, CPRPos, patientPos, medPos;
    string[] airwayCommandList = new string[] { "Oxygen", "BVM", "LMA", "ETT", "Remove ETT/LMA"};
    string[] elecCommandList = new string[] {"Defib", "Synch. Cardiovert", "Pacing"};

    string[] medCommandList = new string[] { 
        "Adenosine", "Amiodarone", "Amiodarone Infusion",
        "Atropine", "Dopamine Infusion", "Epinephrine Infusion",
        "Beta-Blocker", "Ca. Channel Blocker", "Epinephrine"
    };

    /// <summary>
    /// The infusions are left out of this list, so only single doses force large text.
    /// </summary>
    string[] medNonInfList = new string[] { 
        "Adenosine", "Amiodarone", 
        "Beta-Blocker", "Ca. Channel Blocker", "Epinephrine"
    };

    void Awake()
    {
        if(instance != null && instance != this) 
        {
            Destroy(gameObject);
        } else {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        popupText = Resources.Load<PopupText>("UI/PopupText");
    }

    public void CreatePopupText(float amount, string commandName)
    {
        bool forceLarge = ForceLargeText(commandName);
        Vector3 performerLocation = GetPerformer(commandName);
        PopupText popupTextClone = Instantiate(popupText);
        // Adds a jitter of up to 0.3 in x and y; the Vector2 drops z, so WorldToScreenPoint
        // receives z = 0.
        Vector2 randomizePopupTextPos = new Vector2(performerLocation.x + UnityEngine.Random.Range(-0.3f,0.3f), performerLocation.y + UnityEngine.Random.Range(-0.3f,0.3f));
        Vector2 popupTextPosition = Camera.main.WorldToScreenPoint(randomizePopupTextPos);
        popupTextClone.transform.SetParent(parent.transform, false);
        popupTextClone.transform.position = popupTextPosition;
        // The amount is floored, so 2.7 shows +2 and -2.3 shows -3.
        popupTextClone.SetText(Mathf.FloorToInt(amount), commandName, forceLarge);
    }

    bool ForceLargeText(string commandName) {
        return Array.IndexOf(medNonInfList, commandName) >= 0;
    }

    Vector3 GetPerformer(string commandName) {
        // CPR and electrical commands come first, then airway, then medication; any other name
        // falls back to the patient position.
        if (commandName == "CPR" || Array.IndexOf(elecCommandList, commandName) >= 0)
        {
            return CPRPos.position + new Vector3(1f,2f,0f);
        } else if (Array.IndexOf(airwayCommandList, commandName) >= 0) {   
            return airwayPos.position + new Vector3(0.5f,1f,0f);
        } else if (Array.IndexOf(medCommandList, commandName) >= 0) {
            return medPos.position + new Vector3(-2f,-2f,0f);
        } 
        return patientPos.position + new Vector3(-1f,0.2f,0f);
    }
}
