/*
 * Simulates stamina for the two CPR roles. While one NPC compresses, its energy drains 2.5 points
 * every 4 seconds and the other NPC regains 3 points per tick; when CPR is stopped, both regain
 * until full. Each change goes through ManageEnergyOutcome, which recolours the UI bar on band
 * changes, stops CPR once energy falls below 1, and calls SetCPRPower to write the quality into
 * ArrestController.instance.CPRQuality. StartReduction runs when CPR starts, and StartGaining when
 * it stops. Coroutines poll ArrestController state each tick and end on their own once their
 * condition fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CompressorController : MonoBehaviour
{
    public static CompressorController instance;
    bool startedGaining;
    /// <summary>
    /// Per-tick drain. From 100, a role reaches 15 (red band, halved quality) after 34 ticks, about
    /// 136 seconds, and 0 after 40 ticks, about 160 seconds.
    /// </summary>
    float loseEnergyAmount = 2.5f;
    /// <summary>
    /// Per-tick regain, capped at 100 in the Increase methods.
    /// </summary>
    float gainEnergyAmount = 3f;
    /// <summary>
    /// Last colour sent to the UI, cached so UpdateEnergyColor is called only when the band
    /// changes.
    /// </summary>
    string currentCompressorCol = "green";
    string currentHelperCol = "green";
    public ArrestDialogue dialogs = new ArrestDialogue();
    public float CompressorEnegy
    {
        get;
        set;
    }
    public float HelperEnegy
    {
        get;
        set;
    }
    public float FullCompressorEnegy
    {
        get;
        set;
    }
    public float FullHelperEnegy
    {
        get;
        set;
    }
    /// <summary>
    /// Baseline CPR quality, captured from ArrestController only while it is still zero. Halving is
    /// always computed from this baseline, so repeated drops do not compound.
    /// </summary>
    public float InititalQuality
    {
        get;
        set;
    }
    /// <summary>
    /// When true, SetCPRPower writes 0 whatever the energy.
    /// </summary>
    public bool ForceZeroCPRQuality
    {
        get;
        set;
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }
    
    void Start()
    {
        // Both roles start full. The Full values are the divisors for the bar fraction, so 50 /
        // 100 sends 0.5.
        CompressorEnegy = 100;
        HelperEnegy = 100;
        FullCompressorEnegy = 100;
        FullHelperEnegy = 100;
    }

    public void StartReduction()
    {
        // Ends any running drain or gain loop, so only one of each runs for the new CPR session.
        this.StopAllCoroutines();
        startedGaining = false;
        if(Mathf.Approximately(InititalQuality, 0f))
        {
            // The cast truncates the quality, so 72.6 is stored as 72.
            InititalQuality = (int)ArrestController.instance.CPRQuality;
        }
        SetCPRPower();
        // The role is fixed when the loop starts; the loop ends when CurrentCPRGuy changes or CPR
        // stops.
        StartCoroutine(ReduceEnergy(ArrestController.instance.CurrentCPRGuy));
        if(!startedGaining)
        {
            startedGaining = true;
            // startedGaining was cleared above, so this branch runs on every call and starts
            // regain for the resting role.
            StartGaining();
        }
    }

    IEnumerator ReduceEnergy(NPCRole currentCPR)
    {
        if (currentCPR == NPCRole.Compressor)
        {
            while (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor
                    && ArrestController.instance.IsStartedCPR)
            {
                // Drain comes before the wait, so the first 2.5 loss happens as soon as
                // StartReduction runs.
                CompressorEnegy -= loseEnergyAmount;
                ManageEnergyOutcome(NPCRole.Compressor, CompressorEnegy);
                CharacterUIController.instance.UpdateEnergy(NPCRole.Compressor, CompressorEnegy / FullCompressorEnegy);
                yield return new WaitForSeconds(4);
            }
        }

        if (currentCPR == NPCRole.Helper)
        {
            while (ArrestController.instance.CurrentCPRGuy == NPCRole.Helper
                    && ArrestController.instance.IsStartedCPR)
            {
                HelperEnegy -= loseEnergyAmount;
                ManageEnergyOutcome(NPCRole.Helper, HelperEnegy);
                CharacterUIController.instance.UpdateEnergy(NPCRole.Helper, HelperEnegy / FullHelperEnegy);
                yield return new WaitForSeconds(4);
            }
        }
    }

    public void SetCPRPower()
    {
        // Energy above 15 keeps the baseline quality; at 15 or below, the baseline is halved and
        // floored, so 75 gives 37. Any role other than Compressor is treated as the helper.
        if (ForceZeroCPRQuality)
        {
            ArrestController.instance.CPRQuality = 0f;
        }
        else if (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor)
        {
            if (CompressorEnegy > 15)
            {
                ArrestController.instance.CPRQuality = (int)InititalQuality;
            }
            else
            {
                ArrestController.instance.CPRQuality = Mathf.FloorToInt(InititalQuality / 2);
            }
        }
        else
        {
            if (HelperEnegy > 15)
            {
                ArrestController.instance.CPRQuality = (int)InititalQuality;
            }
            else
            {
                ArrestController.instance.CPRQuality = Mathf.FloorToInt(InititalQuality / 2);
            }
        }
    }

    private void IncreaseHelperEnergy()
    {   
        HelperEnegy += gainEnergyAmount;
        // Clamped so a tick from 98 ends at 100 rather than 101.
        if (HelperEnegy > 100) HelperEnegy = 100;
        ManageEnergyOutcome(NPCRole.Helper, HelperEnegy);
        CharacterUIController.instance.UpdateEnergy(NPCRole.Helper, HelperEnegy / FullHelperEnegy);
    }

    private void IncreaseCompressorEnergy()
    {
        CompressorEnegy += gainEnergyAmount;
        if (CompressorEnegy > 100) CompressorEnegy = 100;
        ManageEnergyOutcome(NPCRole.Compressor, CompressorEnegy);
        CharacterUIController.instance.UpdateEnergy(NPCRole.Compressor, CompressorEnegy / FullCompressorEnegy);
    }

    private void IncreaseBothEnergy()
    {
        IncreaseCompressorEnergy();
        IncreaseHelperEnergy();
    }


    public void StartGaining()
    {
        // Stops the previous gain loop by method name before choosing a new one.
        StopCoroutine("BothGainEnergy");
        StopCoroutine("CompressorGainEnergy");
        StopCoroutine("HelperGainEnergy");
        var curCPR = ArrestController.instance.CurrentCPRGuy;
        var isStartedCPR = ArrestController.instance.IsStartedCPR;
        // With CPR stopped, both roles recover; with CPR running, only the non-compressing role
        // recovers. If CurrentCPRGuy is neither Helper nor Compressor during CPR, no loop starts.
        if (!isStartedCPR)
        {
            StartCoroutine(BothGainEnergy());
        }
        else
        {
            if (curCPR == NPCRole.Helper && isStartedCPR)
            {
                StartCoroutine(CompressorGainEnergy());
            }
            else if (curCPR == NPCRole.Compressor && isStartedCPR)
            {
                StartCoroutine(HelperGainEnergy());
            }
        }
    }

    IEnumerator BothGainEnergy()
    {
        // Continues until both reach 100 or CPR starts again.
        while ((CompressorEnegy < 100 || HelperEnegy < 100) && !ArrestController.instance.IsStartedCPR)
        {
            IncreaseBothEnergy();
            yield return new WaitForSeconds(4);
        }
    }

    IEnumerator CompressorGainEnergy()
    {
        while (CompressorEnegy < 100 && ArrestController.instance.IsStartedCPR)
        {
            IncreaseCompressorEnergy();
            yield return new WaitForSeconds(4);
        }
    }

    IEnumerator HelperGainEnergy()
    {
        while (HelperEnegy < 100 && ArrestController.instance.IsStartedCPR)
        {
            IncreaseHelperEnergy();
            yield return new WaitForSeconds(4);
        }
    }

    private void ManageEnergyOutcome(NPCRole role, float energy)
    {
        // Below 1 the role is exhausted: a dialogue plays, CPR is stopped, and the method returns
        // before recolouring or recomputing quality. For example, 40 drain ticks from 100 give 0.
        if (energy < 1)
        {
            DialogueSystem.instance.AddNewDialogue(dialogs.outOfEnergy, role);
            UICommandsEventHandler.instance.StopCPR();
            return;
        }
        else if (energy <= 15)
        {
            // Bands are 1 to 15 red, above 15 up to 50 yellow, and above 50 green; the cached
            // colour per role means each band change reaches the UI once.
            if(role == NPCRole.Compressor && currentCompressorCol != "red")
            {
                currentCompressorCol = "red";
                CharacterUIController.instance.UpdateEnergyColor(NPCRole.Compressor, "red");
            }
            if(role == NPCRole.Helper && currentHelperCol != "red")
            {
                currentHelperCol = "red";
                CharacterUIController.instance.UpdateEnergyColor(NPCRole.Helper, "red");
            }
        }
        if (energy > 15 && energy <= 50)
        {
            if(role == NPCRole.Compressor && currentCompressorCol != "yellow")
            {
                currentCompressorCol = "yellow";
                CharacterUIController.instance.UpdateEnergyColor(NPCRole.Compressor, "yellow");
            }
            if(role == NPCRole.Helper && currentHelperCol != "yellow")
            {
                currentHelperCol = "yellow";
                CharacterUIController.instance.UpdateEnergyColor(NPCRole.Helper, "yellow");
            }
        }
        if (energy > 50)
        {
            if(role == NPCRole.Compressor && currentCompressorCol != "green")
            {
                currentCompressorCol = "green";
                CharacterUIController.instance.UpdateEnergyColor(NPCRole.Compressor, "green");
            }
            if(role == NPCRole.Helper && currentHelperCol != "green")
            {
                currentHelperCol = "green";
                CharacterUIController.instance.UpdateEnergyColor(NPCRole.Helper, "green");
            }
        }
        // Quality is recomputed after every energy change, so crossing 15 takes effect on that
        // tick.
        SetCPRPower();
    }
}
