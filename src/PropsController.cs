using UnityEngine;

/// <summary>
/// Shows and hides the scene's props (pads, crash cart, bag-valve-mask, tube, IV pole, notebook)
/// and drives their animators.
/// </summary>
public class PropsController : MonoBehaviour
{
    public static PropsController instance;

    public GameObject pads;             // Pads on the lying patient
    public GameObject padsSitPos;       // Pads on the sitting patient
    public GameObject crashCart;
    public Animator crashCartAnim;
    public Transform crashCartAirwayPos; // Where the cart stands for airway preparation
    public GameObject bvm;
    public Animator ambuAnim;
    public GameObject advAirway;        // LMA or ETT tube
    public GameObject ivPole;
    public Animator bedAnim;
    public GameObject notebook;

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

    public void SetPad(bool value)
    {
        pads.SetActive(value);
    }

    public void SetPadSitPos(bool value)
    {
        padsSitPos.SetActive(value);
    }

    public void SetCrashCart(bool value)
    {
        crashCart.SetActive(value);
    }

    public void EnableCrashCartAnim(bool value)
    {
        crashCartAnim.enabled = value;
    }

    /// <summary>
    /// "airway" moves the cart to the airway side; any other side leaves it where it is.
    /// </summary>
    public void RotateCrashCart(string side)
    {
        if (side == "airway")
        {
            crashCart.transform.position = crashCartAirwayPos.position;
            crashCart.transform.rotation = crashCartAirwayPos.rotation;
        }
    }

    public void SetBVM(bool value)
    {
        bvm.SetActive(value);
    }

    public void SetAmbuActive(bool value)
    {
        ambuAnim.SetBool("IsSqueezing", value);
    }

    public void SetAdvAirway(bool value)
    {
        advAirway.SetActive(value);
    }

    public void SetIVPole(bool value)
    {
        ivPole.SetActive(value);
    }

    public void BedLift(bool value)
    {
        bedAnim.SetBool("IsLifted", value);
    }

    public void SetNotebook(bool value)
    {
        notebook.SetActive(value);
    }
}
