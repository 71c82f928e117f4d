/*
 * Drives the medication character's Animator and steps it briefly off its spot for drug
 * preparation and defibrillation. The first such step stores the position in posBeforeMove.
 * MoveBack then waits three real seconds and glides the character back, so every later step
 * returns to that first stored spot. Injection only turns the character, and IV access is a
 * start/finish flag pair.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Med : MonoBehaviour
{
    NavMeshAgent navAg;

    Animator anim;
    Transform obj;

    Vector3 posBeforeMove;

    bool initStartPosition = false;
    float smoothing = 10f;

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

    public void PrepareMed()
    {
        KeepStartPosition();

        // Translate uses local axes and runs before the yaw change, so the step follows the facing
        // the character had before this call.
        obj.Translate(new Vector3(-0.2f, 0f, -0.3f));
        obj.eulerAngles = new Vector3(0, -90, 0);

        anim.SetTrigger("Preparing");
        StartCoroutine("MoveBack");
    }

    public void AdminMed()
    {
        obj.eulerAngles = new Vector3(0, -17, 0);
        anim.SetTrigger("Injecting");
    }

    public void IVAccess()
    {
        anim.SetBool("IVaccess", true);
    }

    public void FinishIVAccess()
    {
        anim.SetBool("IVaccess", false);
    }

    public void Defib()
    {
        KeepStartPosition();

        obj.Translate(new Vector3(-0.4f, 0f, -0.5f));

        anim.SetTrigger("Defib");
        StartCoroutine("MoveBack");
    }

    IEnumerator MoveBack()
    {
        // Counted in real time, so slow game speed does not lengthen the pause before returning.
        yield return new WaitForSecondsRealtime(3.0f);

        while (Vector3.Distance(transform.position, posBeforeMove) > 0.05f)
        {
            // The Lerp factor is 10 times the unscaled frame time, about 0.17 at 60 fps, so each
            // frame covers about a sixth of the remaining gap until it is within 0.05 units.
            transform.position = Vector3.Lerp(transform.position, posBeforeMove, smoothing * Time.unscaledDeltaTime);

            yield return null;
        }
    }

    void KeepStartPosition()
    {
        // Only the first call records the spot, so later calls return to it even if the character
        // has since been moved elsewhere.
        if (!initStartPosition)
        {
            posBeforeMove = obj.position;
            initStartPosition = true;
        }
    }
}
