/*
 * Drives the leader's Animator. "IsMoving" mirrors whether its NavMeshAgent has any velocity, and
 * paired calls set and clear the "Inserting" and "Evaluating" flags without moving or turning the
 * character.
 */
using UnityEngine;
using UnityEngine.AI;

public class Leader : MonoBehaviour
{
    NavMeshAgent navAg;

    Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        navAg = GetComponent<NavMeshAgent>();

        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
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

    /// <summary>
    /// Raises the same "Inserting" flag the airway character uses; AdvAirwayReady clears it.
    /// </summary>
    public void InsertAdvAirway()
    {
        anim.SetBool("Inserting", true);
    }

    public void AdvAirwayReady()
    {
        anim.SetBool("Inserting", false);
    }

    public void Evaluate()
    {
        anim.SetBool("Evaluating", true);
    }

    public void FinishEvaluate()
    {
        anim.SetBool("Evaluating", false);
    }
}
