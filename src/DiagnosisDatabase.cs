/*
 * Builds, once in Awake, a lookup from each Diagnosis value to a DiagnosisItem. Each item holds a
 * display name, an ECG index, a description and a sprite-tag string that lists the treatment
 * steps. The treatments are staged in one shared list that is appended to and cleared between
 * entries. Each DiagnosisItem converts the list to its string at construction, so later changes to
 * the list don't reach items already added. GetDx is the only accessor, and it throws for a value
 * that was never added.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DiagnosisDatabase : MonoBehaviour {

    public static DiagnosisDatabase instance;

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so each Diagnosis can be registered only once.
    /// </summary>
    private Dictionary<Diagnosis, DiagnosisItem> DxList = new Dictionary<Diagnosis, DiagnosisItem>();

    private void Awake() {
        if(instance != null && instance != this) {
            Destroy(gameObject);
        } else {
            instance = this;
        }
        BuildDatabase();
    }

    private void BuildDatabase() {
        // Shared scratch list; each item snapshots it as a string, so Clear and Add affect only
        // items created afterwards. Unknown and ROSC are added while it is still empty, so their
        // treatment text is "-".
        List<string[]> arr = new List<string[]>();
        DxList.Add(Diagnosis.Unknown, new DiagnosisItem("Unknown", 0, "Waiting for the doctor to evaluate the patient.", arr, Diagnosis.Unknown));
        DxList.Add(Diagnosis.ROSC, new DiagnosisItem("Return of Spontaneous Circulation", 1, "The patient has a pulse now.", arr, Diagnosis.ROSC));
        arr.Add(new string[] { "defib" });
        arr.Add(new string[] { "startCPR", "switchCom" });
        arr.Add(new string[] { "maskBag" });
        arr.Add(new string[] { "ivioAccess" });
        DxList.Add(Diagnosis.VF, new DiagnosisItem("Ventricular Fibrillation", 2, "The patient has no pulse.", arr, Diagnosis.VF));
        DxList.Add(Diagnosis.pVT, new DiagnosisItem("Pulseless Ventricular Tachycardia", 3, "The patient has no pulses.", arr, Diagnosis.pVT));

        // Defib, Epi
        arr.Clear();
        arr.Add(new string[] { "defib" });
        arr.Add(new string[] { "startCPR", "switchCom" });
        arr.Add(new string[] { "epi" });
        DxList.Add(Diagnosis.VFshocked, new DiagnosisItem("Ventricular Fibrillation", 2, "The patient has no pulse.", arr, Diagnosis.VFshocked));
        DxList.Add(Diagnosis.pVTshocked, new DiagnosisItem("Pulseless Ventricular Tachycardia", 3, "The patient has no pulse.", arr, Diagnosis.pVTshocked));
        // This is appended without clearing, so the epi variants list defib, the CPR group, epi
        // and then amio.
        arr.Add(new string[] { "amio" });
        DxList.Add(Diagnosis.VFepi, new DiagnosisItem("Ventricular Fibrillation", 2, "The patient has no pulse.", arr, Diagnosis.VFepi));
        DxList.Add(Diagnosis.pVTepi, new DiagnosisItem("Pulseless Ventricular Tachycardia", 3, "The patient has no pulse.", arr, Diagnosis.pVTepi));

        // Epi
        arr.Clear();
        arr.Add(new string[] { "startCPR", "switchCom" });
        arr.Add(new string[] { "epi" });
        DxList.Add(Diagnosis.Asystole, new DiagnosisItem("Asystole", 4, "The patient has no pulse.", arr, Diagnosis.Asystole));
        DxList.Add(Diagnosis.PEA, new DiagnosisItem("Pulseless Electrical Activity", 1, "The patient has no pulse.", arr, Diagnosis.PEA));

        // After this clear, the normal-rhythm item and the final third-degree block both show "-".
        arr.Clear();
        // Unknown NSR
        DxList.Add(Diagnosis.NSRBrad, new DiagnosisItem("Normal Sinus Rhythm", 1, "The patient is stable now.", arr, Diagnosis.NSRBrad));
        // Give O2, Start IV
        DxList.Add(Diagnosis.TrdAVblockFin, new DiagnosisItem("Third Degree AV Block", 5, "Heart rate 20-40 bpm. The patient is unconscious.", arr, Diagnosis.TrdAVblockFin));
        arr.Add(new string[] { "o2can" });
        arr.Add(new string[] { "ivioAccess" });
        DxList.Add(Diagnosis.UnknownBrad, new DiagnosisItem("Unknown Stable Bradycardia", 0, "Waiting for an ECG result.", arr, Diagnosis.UnknownBrad));
        // Atropine
        arr.Clear();
        arr.Add(new string[] { "atropine" });
        DxList.Add(Diagnosis.SecAVBlock, new DiagnosisItem("Second Degree AV Block (Type II)", 5, "Heart rate 20-40 bpm. The patient is conscious, but unstable.", arr, Diagnosis.SecAVBlock));
        DxList.Add(Diagnosis.TrdAVblock, new DiagnosisItem("Third Degree AV Block", 5, "Heart rate 20-40 bpm. The patient is conscious, but unstable.", arr, Diagnosis.TrdAVblock));
        // Pacing, Dopa, Epi
        arr.Add(new string[] { "pacing", "dopaInf", "epiInf" });
        // The atropine entry is still in the list, so these items show atropine followed by the
        // three-way group.
        DxList.Add(Diagnosis.SecAVBlockAtr, new DiagnosisItem("Second Degree AV Block (Type II)", 5, "Heart rate 20-40 bpm. The patient is conscious, but unstable.", arr, Diagnosis.SecAVBlockAtr));
        DxList.Add(Diagnosis.TrdAVblockAtr, new DiagnosisItem("Third Degree AV Block", 5, "Heart rate 20-40 bpm. The patient is conscious, but unstable.", arr, Diagnosis.TrdAVblockAtr));

        arr.Clear();
        // Unknown NSR
        DxList.Add(Diagnosis.NSRTach, new DiagnosisItem("Normal Sinus Rhythm", 1, "The patient is fine now.", arr, Diagnosis.NSRTach));
        // Give O2
        arr.Add(new string[] { "o2can" });
        DxList.Add(Diagnosis.UnknownTach, new DiagnosisItem("Unknown Stable Tachycardia", 0, "Waiting for an ECG result.", arr, Diagnosis.UnknownTach));
        // vagal
        arr.Clear();
        arr.Add(new string[] { "vagal" });
        arr.Add(new string[] { "ivioAccess" });
        DxList.Add(Diagnosis.SVT, new DiagnosisItem("Supraventricular Tachycardia", 7, "Heart rate 180-200 bpm. No unstable sign and symptom.", arr, Diagnosis.SVT));
        // adeno
        arr.Clear();
        arr.Add(new string[] { "adeno" });
        DxList.Add(Diagnosis.SVTvagal, new DiagnosisItem("Supraventricular Tachycardia", 7, "Heart rate 180-200 bpm. No unstable sign and symptom.", arr, Diagnosis.SVTvagal));
        // beta/cal
        arr.Clear();
        arr.Add(new string[] { "betaBlock", "calBlock" });
        DxList.Add(Diagnosis.SVTadeno, new DiagnosisItem("Supraventricular Tachycardia", 7, "Heart rate 180-200 bpm. No unstable sign and symptom.", arr, Diagnosis.SVTadeno));

        arr.Clear();
        arr.Add(new string[] { "amioInf" });
        DxList.Add(Diagnosis.VTs, new DiagnosisItem("Ventricular Tachycardia with Pulse", 3, "Heart rate 180-200 bpm. No unstable sign and symptom.", arr, Diagnosis.VTs));
        arr.Clear();
        arr.Add(new string[] { "cardioVerse" });
        DxList.Add(Diagnosis.VTu, new DiagnosisItem("Ventricular Tachycardia with Pulse", 3, "Heart rate 180-200 bpm. The patient is conscious, but unstable.", arr, Diagnosis.VTu));
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a value that BuildDatabase never
    /// added.
    /// </summary>
    public DiagnosisItem GetDx(Diagnosis dx) {
        return DxList[dx];
    }
}

/// <summary>
/// Display data for one diagnosis. The constructor flattens the treatment list into iconsScript, so
/// the item keeps no reference to the list it was given.
/// </summary>
public class DiagnosisItem {
    public string fullName;
    public int ekgID;
    public string desc;
    public string iconsScript;
    public Diagnosis type;
    public DiagnosisItem(string _fullName, int _ekgID, string _desc, List<string[]> _txSlug, Diagnosis _type) {
        fullName = _fullName;
        ekgID = _ekgID;
        desc = _desc;
        iconsScript = GetIconInList(_txSlug);
        type = _type;
    }

    /// <summary>
    /// Sprite asset name written into every tag. Field initializers run before the constructor
    /// body, so it is already set when GetIconInList runs.
    /// </summary>
    private string spriteFile = "CommandSprites";

    /// <summary>
    /// Joins each inner array's markup with " + " and returns "-" for an empty list. For example,
    /// [[defib], [startCPR, switchCom]] becomes &lt;sprite="CommandSprites" name="defib"&gt; + (
    /// &lt;sprite="CommandSprites" name="startCPR"&gt; OR &lt;sprite="CommandSprites"
    /// name="switchCom"&gt; ).
    /// </summary>
    private string GetIconInList(List<string[]> list) {
        string script = string.Empty;
        if (list.Count == 0) {
            return "-";
        }
        foreach (string[] arr in list) {
            script += GetIconInArray(arr);
            // IndexOf compares arrays by reference, which finds the current one, so no separator
            // follows the last array.
            if (list.IndexOf(arr) < list.Count() - 1) {
                script += " + ";
            }
        }
        return script;
    }

    /// <summary>
    /// One name becomes a single sprite tag; several are wrapped in parentheses and joined with "
    /// OR "; an empty array adds nothing.
    /// </summary>
    private string GetIconInArray(string[] arr) {
        string script = string.Empty;
        if (arr.Length == 0) {
            return script;
        } else if (arr.Length == 1) {
            return "<sprite=\"" + spriteFile + "\" name=\"" + arr[0] + "\">";
        } else {
            script += "( ";
            for (int i = 0; i < arr.Length; i++) {
                script += "<sprite=\"" + spriteFile + "\" name=\"" + arr[i] + "\">";
                if (i < arr.Length - 1) {
                    script += " OR ";
                }
            }
            script += " )";
            return script;
        }
    }
}
