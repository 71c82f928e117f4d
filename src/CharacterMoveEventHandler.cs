/*
 * Acts as a static event hub for character movement. Each of seven roles has a Move and an Arrive
 * event, and there are three more: one for everyone having stopped, one for a finished CPR swap
 * and one for a finished airway swap. The raise methods are static and are handed to callers as
 * plain method references, and each one skips raising when nothing is subscribed. Because the
 * events are static, they belong to the type rather than to the instance, so subscribers stay
 * until removed or until Reset clears every list at once. The Awake singleton check keeps only one
 * of these components alive.
 */
using UnityEngine;

public class CharacterMoveEventHandler : MonoBehaviour
{
    public static CharacterMoveEventHandler instance;

    void Awake()
    {
        // A second copy destroys its whole GameObject, not just this component, so nothing else
        // should share that object.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }

        else
        {
            instance = this;
        }
    }

    /// <summary>
    /// The delegate takes no parameters, so handlers learn only which event fired, not which object
    /// moved or where.
    /// </summary>
    public delegate void CharacterMove();
    public static event CharacterMove OnLeaderMove;
    public static event CharacterMove OnRecorderMove;
    public static event CharacterMove OnMedMove;
    public static event CharacterMove OnAirwayMove;
    public static event CharacterMove OnCompressorMove;
    public static event CharacterMove OnHelperMove;
    public static event CharacterMove OnCardiologistMove;

    public static event CharacterMove OnLeaderArrive;
    public static event CharacterMove OnRecorderArrive;
    public static event CharacterMove OnMedArrive;
    public static event CharacterMove OnAirwayArrive;
    public static event CharacterMove OnCompressorArrive;
    public static event CharacterMove OnHelperArrive;
    public static event CharacterMove OnCardiologistArrive;

    /// <summary>
    /// CharacterMovement raises this after its start-position poll finds no character moving.
    /// </summary>
    public static event CharacterMove OnAllMovingStop;
    /// <summary>
    /// Raised when a compressor/helper swap ends, once both of the pair have stopped.
    /// </summary>
    public static event CharacterMove OnSwitchMovingCPRStop;
    /// <summary>
    /// Raised once both the airway character and the leader have stopped after an airway reposition
    /// or its revert.
    /// </summary>
    public static event CharacterMove OnSwitchMovingAirwayStop;

    // MOVE
    public static void LeaderMove()
    {
        // Invoking an event with no subscribers is a call on a null delegate and would throw,
        // hence this check before each raise.
        if (OnLeaderMove != null)
        {
            OnLeaderMove();
        }
    }

    public static void RecorderMove()
    {
        if (OnRecorderMove != null)
        {
            OnRecorderMove();
        }
    }

    public static void MedMove()
    {
        if (OnMedMove != null)
        {
            OnMedMove();
        }
    }

    public static void AirwayMove()
    {
        if (OnAirwayMove != null)
        {
            OnAirwayMove();
        }
    }

    public static void CompressorMove()
    {
        if (OnCompressorMove != null)
        {
            OnCompressorMove();
        }
    }

    public static void HelperMove()
    {
        if (OnHelperMove != null)
        {
            OnHelperMove();
        }
    }

    public static void CardiologistMove()
    {
        if (OnCardiologistMove != null)
        {
            OnCardiologistMove();
        }
    }

    // ARRIVE
    public static void LeaderArrive()
    {
        if (OnLeaderArrive != null)
        {
            OnLeaderArrive();
        }
    }

    public static void RecorderArrive()
    {
        if (OnRecorderArrive != null)
        {
            OnRecorderArrive();
        }
    }

    public static void MedArrive()
    {
        if (OnMedArrive != null)
        {
            OnMedArrive();
        }
    }

    public static void AirwayArrive()
    {
        if (OnAirwayArrive != null)
        {
            OnAirwayArrive();
        }
    }

    public static void CompressorArrive()
    {
        if (OnCompressorArrive != null)
        {
            OnCompressorArrive();
        }
    }

    public static void HelperArrive()
    {
        if (OnHelperArrive != null)
        {
            OnHelperArrive();
        }
    }

    public static void CardiologistArrive()
    {
        if (OnCardiologistArrive != null)
        {
            OnCardiologistArrive();
        }
    }

    public static void AllMovingStop()
    {
        if (OnAllMovingStop != null)
        {
            OnAllMovingStop();
        }
    }

    public static void SwitchMovingCPRStop()
    {
        if (OnSwitchMovingCPRStop != null)
        {
            OnSwitchMovingCPRStop();
        }
    }

    public static void SwitchMovingAirwayStop()
    {
        if (OnSwitchMovingAirwayStop != null)
        {
            OnSwitchMovingAirwayStop();
        }
    }

    /// <summary>
    /// Drops every subscriber on all seventeen events; handlers must subscribe again, and until
    /// then raising any event does nothing.
    /// </summary>
    public static void Reset()
    {
        OnLeaderMove = null;
        OnRecorderMove = null;
        OnMedMove = null;
        OnAirwayMove = null;
        OnCompressorMove = null;
        OnHelperMove = null;
        OnCardiologistMove = null;
        OnLeaderArrive = null;
        OnRecorderArrive = null;
        OnMedArrive = null;
        OnAirwayArrive = null;
        OnCompressorArrive = null;
        OnHelperArrive = null;
        OnCardiologistArrive = null;
        OnAllMovingStop = null;
        OnSwitchMovingCPRStop = null;
        OnSwitchMovingAirwayStop = null;
    }
}
