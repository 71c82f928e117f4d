/*
 * Drives the recorder's Animator. "IsMoving" mirrors its NavMeshAgent's velocity, and Recording
 * and StopRecording show or hide the notebook prop through PropsController together with the
 * "Recording" flag.
 */
using UnityEngine;
using UnityEngine.AI;

public class Recorder : MonoBehaviour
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

    public void Recording()
    {
        // The prop and the animation flag are switched together, so the notebook shows with the
        // recording pose.
        PropsController.instance.SetNotebook(true);
        anim.SetBool("Recording", true);
    }

    public void StopRecording()
    {
        PropsController.instance.SetNotebook(false);
        anim.SetBool("Recording", false);
    }
}
