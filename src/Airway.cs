/*
 * Drives the airway character's Animator. Each frame, "IsMoving" follows the velocity of its
 * NavMeshAgent, and public calls switch procedure flags in start/stop pairs while snapping its yaw
 * and nudging it along local axes. Inserting the advanced airway runs a timed chain through
 * Invoke: the character steps out 10 s after the call and back 5 s later, both counted in scaled
 * game time. The first bag squeeze records the stepped-back position in initialPos, and later
 * squeezes restore it.
 */
using UnityEngine;
using UnityEngine.AI;

public class Airway : MonoBehaviour
{
    NavMeshAgent navAg;

    Animator anim;
    Transform obj;
    /// <summary>
    /// Holds the position reached after the first squeeze step; AmbuSqueezePosAdjust writes it once
    /// and restores it on every later squeeze.
    /// </summary>
    Vector3 initialPos;

    /// <summary>
    /// Cleared after the first squeeze adjustment, so the backward step is taken once and later
    /// squeezes reuse initialPos.
    /// </summary>
    bool firstSqueeze = true;

    // Start is called before the first frame update
    void Start()
    {
        navAg = GetComponent<NavMeshAgent>();

        anim = GetComponent<Animator>();
        obj = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        // The comparison is exact, so any nonzero velocity, however small, counts as moving.
        if (navAg.velocity != Vector3.zero)
        {
            anim.SetBool("IsMoving", true);
        }

        else
        {
            anim.SetBool("IsMoving", false);
        }
    }

    public void EnableAnim(bool value)
    {
        anim.enabled = value;
    }

    public void PrepareAirway()
    {
        obj.eulerAngles = new Vector3(0, 90, 0);
        anim.SetBool("IsPreparing", true);
    }

    public void FinishPreparing()
    {
        anim.SetBool("IsPreparing", false);
    }

    public void StartMaskbag()
    {
        obj.eulerAngles = new Vector3(0, 90, 0);
        anim.SetBool("IsBagging", true);
    }

    public void StopMaskbag()
    {
        anim.SetBool("IsBagging", false);
    }

    public void PrepareAdvAirway()
    {
        obj.eulerAngles = new Vector3(0, 60, 0);
        anim.SetBool("Inserting", true);

        // Invoke by name waits in scaled time, so a changed time scale stretches or shrinks the 10
        // s wait.
        Invoke("DelayAdvAirwayPos", 10.0f);
    }

    void DelayAdvAirwayPos()
    {
        // Translate uses local axes, so the offset depends on the facing at that moment; MoveBack
        // then applies the exact opposite vector.
        obj.Translate(new Vector3(-0.5f, 0f, 0.5f));
        Invoke("MoveBack", 5.0f);
    }

    void MoveBack()
    {
        obj.Translate(new Vector3(0.5f, 0f, -0.5f));
    }

    public void AdvAirwayReady()
    {
        anim.SetBool("Inserting", false);
    }

    public void StartAmbuSqueeze()
    {
        // The position fix runs half a second after the call, while the bagging flag is set at
        // once.
        Invoke("AmbuSqueezePosAdjust", 0.5f);
        anim.SetBool("IsAdvAirway", true);
    }

    void AmbuSqueezePosAdjust()
    {
        obj.eulerAngles = new Vector3(0, 90, 0);

        if  (firstSqueeze)
        {
            obj.Translate(new Vector3(0f, 0f, -0.5f));
            initialPos = obj.position;
            firstSqueeze = false;
        }
        else
        {
            obj.position = initialPos;
        }
    }

    public void StopAmbuSqueeze()
    {
        anim.SetBool("IsAdvAirway", false);
    }

    public void RemoveAdvAirway()
    {
        obj.Translate(new Vector3(0f, 0f, 0.5f));
        anim.SetBool("Removing", true);
    }

    public void FinishRemoveAirway()
    {
        anim.SetBool("Removing", false);
    }
}
