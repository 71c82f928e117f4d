/*
 * Drives the helper character's Animator with the same steps as the compressor. Velocity of the
 * NavMeshAgent sets "IsMoving", and StartCompression jumps the character onto its own CPRPos
 * facing yaw 180. StartAmbuSqueeze sets "IsBagging" and turns it to yaw 150 one scaled second
 * later.
 */
using UnityEngine;
using UnityEngine.AI;

public class Helper : MonoBehaviour
{
    NavMeshAgent navAg;

    Animator anim;
    Transform obj;

    public Transform CPRPos;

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

    public void StartCompression()
    {
        // Writing the transform directly skips pathfinding, so the helper snaps onto CPRPos
        // instantly.
        obj.transform.position = CPRPos.transform.position;
        obj.eulerAngles = new Vector3(0, 180, 0);

        anim.SetBool("IsCompressing", true);
    }

    public void StopCompression()
    {
        anim.SetBool("IsCompressing", false);
    }

    public void StartAmbuSqueeze()
    {
        anim.SetBool("IsBagging", true);
        // Invoke delays the yaw change in scaled time, so the turn comes after the bagging
        // animation has started.
        Invoke("DelayAmbuPos", 1.0f);
    }

    void DelayAmbuPos()
    {
        obj.eulerAngles = new Vector3(0, 150, 0);
    }

    public void StopAmbuSqueeze()
    {
        anim.SetBool("IsBagging", false);
    }
}
