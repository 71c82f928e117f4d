/*
 * Drives the compressor character's Animator. "IsMoving" follows its NavMeshAgent's velocity each
 * frame, and start/stop pairs toggle chest compressions and bag squeezing. Starting compressions
 * snaps the character onto CPRPos facing yaw 180, and starting a squeeze turns it to yaw 150 one
 * scaled second later through Invoke.
 */
using UnityEngine;
using UnityEngine.AI;

public class Compressor : MonoBehaviour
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
        // The position is set directly on the transform, not through the agent, so the character
        // jumps to CPRPos rather than walking there.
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
        // The turn to the bagging yaw waits one second in scaled game time after the animation
        // flag is set.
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
