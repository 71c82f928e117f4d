using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Cardiologist only needs its walk animation driven by agent velocity.
/// </summary>
public class Cardiologist : MonoBehaviour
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
}
