/*
 * Moves the seven NPCs across the NavMesh and reports their movement through
 * CharacterMoveEventHandler. Start wraps each character in a NavObject that pairs its agent with
 * its role's move and arrive raisers. Move starts an agent and marks it moving. Update polls every
 * moving agent each frame, stops it once it is within stopping distance plus a small margin, turns
 * it to face the patient and raises its arrive event. Game speed goes slow when the first
 * character starts moving and back to normal when the last stops, unless a dialogue is showing.
 * Group moves start coroutines that watch the isMoving flags before raising the all-stopped or
 * swap-finished events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class CharacterMovement : MonoBehaviour
{
    public static CharacterMovement instance;

    public GameObject Leader, Recorder, Med, Airway, Compressor, Helper, Cardiologist;
    public GameObject Patient;
    public Transform ETTPos, ETTAvoidPos, CPRStartPos;
    public Transform EvaluatePos, LeaderPos, RecorderPos, MedPos, AirwayPos, CompressorPos, HelperPos, CardiologistPos;

    /// <summary>
    /// Filled in Start, so Move, GetNavObject and IsAnyoneMoving find no character before Start has
    /// run.
    /// </summary>
    public List<NavObject> navObjList = new List<NavObject>();

    /// <summary>
    /// Extra margin in world units added to the agent's stopping distance: with a stoppingDistance
    /// of 0, an agent counts as arrived within 0.05.
    /// </summary>
    float pathEndThreshold = 0.05f;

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
        navObjList.Add(new NavObject(NPCRole.Leader, Leader));
        navObjList.Add(new NavObject(NPCRole.Recorder, Recorder));
        navObjList.Add(new NavObject(NPCRole.Med, Med));
        navObjList.Add(new NavObject(NPCRole.Airway, Airway));
        navObjList.Add(new NavObject(NPCRole.Compressor, Compressor));
        navObjList.Add(new NavObject(NPCRole.Helper, Helper));
        navObjList.Add(new NavObject(NPCRole.Cardiologist, Cardiologist));
    }

    void Update()
    {
        foreach (NavObject item in navObjList)
        {
            // The pathPending check covers the frames right after a destination is set, when
            // remainingDistance may not yet reflect the new path.
            if (item.isMoving && !item.NavAg.pathPending && item.NavAg.remainingDistance <= item.NavAg.stoppingDistance + pathEndThreshold)
            {
                // stop
                item.NavAg.isStopped = true;
                // The turn comes after the agent is stopped, so the agent does not rotate it back
                // toward its path.
                EnsureLookDirection(item.NavAg);

                item.isMoving = false;
                item.stopEvent();

                // This character's flag is already cleared, so the check passes only when it was
                // the last one moving.
                if (!IsAnyoneMoving() && !DialogueSystem.instance.IsShowing)
                {
                    TimeController.instance.SetNormalSpeed();
                }
            }
        }
    }

    public void Move(NPCRole NPC, Vector3 destination)
    {
        NavObject character = GetNavObject(NPC);

        if (character != null)
        {
            // Exact vector equality: a character already standing precisely on the destination
            // raises its arrive event at once and is never marked moving, so no Update stop or
            // speed change follows.
            if (character.go.transform.position == destination)
            {
                character.stopEvent();
            }

            else
            {
                // Checked before this character is flagged moving, so only the first of a group of
                // movers switches to slow speed.
                if (!IsAnyoneMoving() && !DialogueSystem.instance.IsShowing)
                {
                    TimeController.instance.SetSlowSpeed();
                }

                // navmesh move
                character.NavAg.isStopped = false;
                character.NavAg.destination = destination;
                character.moveEvent();
                // Set after moveEvent; Update picks the character up on the next frame it runs.
                character.isMoving = true;
            }
        }

        else
        {
            Debug.LogWarning("Can't find NavMesh Agent");
        }
    }

    void EnsureLookDirection(NavMeshAgent ag)
    {
        // Rotation updates are turned off around LookAt so the agent does not overwrite the manual
        // facing, then restored for later paths.
        ag.updateRotation = false;
        // The patient's position is taken at the agent's own height, so the character turns only
        // around the vertical axis.
        Vector3 targetDir = new Vector3(Patient.transform.position.x, ag.transform.position.y, Patient.transform.position.z);
        ag.transform.LookAt(targetDir);
        ag.updateRotation = true;
    }

    /// <summary>
    /// A linear search that returns the first entry with the role, or null with a warning when none
    /// matches.
    /// </summary>
    public NavObject GetNavObject(NPCRole role)
    {
        foreach (var item in navObjList)
        {
            if (item.role == role)
            {
                return item;
            }
        }
        Debug.LogWarning("Couldn't find item: " + role);
        return null;
    }

    /// <summary>
    /// The cardiologist is not part of this group move.
    /// </summary>
    public void MoveToStartPosition()
    {
        MoveLeaderToDefaultPos();
        MoveRecorderToDefaultPos();
        MoveMedToDefaultPos();
        MoveAirwayToDefaultPos();
        MoveCompressorToDefaultPos();
        MoveHelperToDefaultPos();

        // The coroutine makes its first check immediately, so if no one had to move, AllMovingStop
        // is raised within this call.
        StartCoroutine(CheckIfEveryOneStopped());
    }

    public bool IsAnyoneMoving()
    {
        foreach (var item in navObjList)
        {
            if (item.isMoving)
            {
                return true;
            }
        }

        return false;
    }

    IEnumerator CheckIfEveryOneStopped()
    {
        while (IsAnyoneMoving())
        {
            // Polled once per scaled second, so the all-stopped event can come up to about a
            // second after the last arrival.
            yield return new WaitForSeconds(1f);
        }

        CharacterMoveEventHandler.AllMovingStop();
    }

    public void MoveCPRGuyToPosition()
    {
        // The current CPR character walks to the CPR start spot; any role other than Compressor
        // sends the helper.
        if (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor)
        {
            Move(NPCRole.Compressor, CPRStartPos.position);
        }

        else
        {
            Move(NPCRole.Helper, CPRStartPos.position);
        }
        
    }

    public void MoveLeaderToDefaultPos()
    {
        Move(NPCRole.Leader, LeaderPos.position);
    }

    public void MoveLeaderToExamPos()
    {
        Move(NPCRole.Leader, EvaluatePos.position);
    }

    public void MoveRecorderToDefaultPos()
    {
        Move(NPCRole.Recorder, RecorderPos.position);
    }

    public void MoveMedToDefaultPos()
    {
        Move(NPCRole.Med, MedPos.position);
    }

    public void MoveAirwayToDefaultPos()
    {
        Move(NPCRole.Airway, AirwayPos.position);
    }

    public void MoveCompressorToDefaultPos()
    {
        Move(NPCRole.Compressor, CompressorPos.position);
    }

    public void MoveHelperToComDefaultPos()
    {
        Move(NPCRole.Helper, CompressorPos.position);
    }

    public void MoveHelperToDefaultPos()
    {
        Move(NPCRole.Helper, HelperPos.position);
    }

    public void MoveCardiologistToDefaultPos()
    {
        Move(NPCRole.Cardiologist, CardiologistPos.position);
    }

    public void AirwayLookAtPatient()
    {
        StartCoroutine(SmoothRotate(Airway, Patient));
    }

    /// <summary>
    /// The direction is flattened to the horizontal plane and fixed at the start, so the turn does
    /// not follow a target that moves.
    /// </summary>
    IEnumerator SmoothRotate(GameObject go, GameObject target)
    {
        Vector3 targetDir = target.transform.position - go.transform.position;
        targetDir.y = 0;

        while (go.transform.rotation != Quaternion.LookRotation(targetDir))
        {
            // Turns at most 200 degrees per real second, using unscaled time so that slow game
            // speed does not slow the turn; for example, a 90 degree turn takes about 0.45 s.
            go.transform.rotation = Quaternion.RotateTowards(go.transform.rotation, Quaternion.LookRotation(targetDir), Time.unscaledDeltaTime * 200);

            yield return null;
        }
    }

    public void LeaderLookAtCardiologist()
    {
        StartCoroutine(SmoothRotate(Leader, Cardiologist));
    }

    /// <summary>
    /// When the compressor is the current CPR character, both go to their own default spots;
    /// otherwise they trade, with the compressor at HelperPos and the helper at CompressorPos.
    /// </summary>
    public void SwitchCPRGuy()
    {
        if (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor)
        {
            Move(NPCRole.Compressor, CompressorPos.position);
            Move(NPCRole.Helper, HelperPos.position);
        }

        else
        {
            Move(NPCRole.Compressor, HelperPos.position);
            Move(NPCRole.Helper, CompressorPos.position);
        }

        NavObject comNavObj = GetNavObject(NPCRole.Compressor);
        NavObject helpNavObj = GetNavObject(NPCRole.Helper);

        // SwitchMovingCPRStop fires once both have stopped.
        StartCoroutine(CheckIfSwitchComplete(comNavObj, helpNavObj, "CPR"));
    }

    public void MoveAirwaysToPosition()
    {
        // The airway character goes to the ETT spot and the leader takes the airway's default
        // spot. Whichever of compressor and helper is not on CPR steps to ETTAvoidPos, and only
        // the airway character and the leader are awaited.
        Move(NPCRole.Airway, ETTPos.position);
        Move(NPCRole.Leader, AirwayPos.position);

        if (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor)
        {
            Move(NPCRole.Helper, ETTAvoidPos.position);
        }

        else
        {
            Move(NPCRole.Compressor, ETTAvoidPos.position);
        }
        
        NavObject airNavObj = GetNavObject(NPCRole.Airway);
        NavObject leadNavObj = GetNavObject(NPCRole.Leader);

        StartCoroutine(CheckIfSwitchComplete(airNavObj, leadNavObj, "Airway"));
    }

    public void RevertAirwaysPosition()
    {
        Move(NPCRole.Airway, AirwayPos.position);
        Move(NPCRole.Leader, LeaderPos.position);

        NavObject airNavObj = GetNavObject(NPCRole.Airway);
        NavObject leadNavObj = GetNavObject(NPCRole.Leader);

        StartCoroutine(CheckIfSwitchComplete(airNavObj, leadNavObj, "Airway"));
        // The character who stepped aside is sent back only after the leader's isMoving flag
        // clears.
        StartCoroutine(DelayReturn());
    }

    IEnumerator DelayReturn()
    {
        NavObject leader = GetNavObject(NPCRole.Leader);
        yield return new WaitUntil(() => leader.isMoving == false);
        if (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor)
        {
            Move(NPCRole.Helper, HelperPos.position);
        }
        else
        {
            // The non-CPR character returns to HelperPos whatever its role.
            Move(NPCRole.Compressor, HelperPos.position);
        }
    }

    /// <summary>
    /// Polls every frame. moveType picks the event, and any value other than "CPR" or "Airway"
    /// raises nothing.
    /// </summary>
    IEnumerator CheckIfSwitchComplete(NavObject guy1, NavObject guy2, string moveType)
    {
        // Exits only when both characters have stopped.
        while (guy1.isMoving || guy2.isMoving)
        {
            yield return null;
        }

        if(moveType == "CPR")
        {
            CharacterMoveEventHandler.SwitchMovingCPRStop();
        }

        else if (moveType == "Airway")
        {
            CharacterMoveEventHandler.SwitchMovingAirwayStop();
        }
    }

    /// <summary>
    /// Per-character record read by the movement loop: the role, its GameObject and NavMeshAgent,
    /// the moving flag, and the raisers bound to that role.
    /// </summary>
    public class NavObject
    {
        public NPCRole role;
        public GameObject go;
        public NavMeshAgent NavAg;
        public bool isMoving;
        public Action moveEvent;
        public Action stopEvent;

        public NavObject(NPCRole _role, GameObject _go)
        {
            role = _role;
            go = _go;
            NavAg = go.GetComponent<NavMeshAgent>();
            isMoving = false;

            // Each of the seven listed roles binds its own Move and Arrive raisers; moveEvent and
            // stopEvent stay null for any role not listed.
            switch (_role)
            {
                case NPCRole.Leader:
                    moveEvent = CharacterMoveEventHandler.LeaderMove;
                    stopEvent = CharacterMoveEventHandler.LeaderArrive;
                    break;
                case NPCRole.Recorder:
                    moveEvent = CharacterMoveEventHandler.RecorderMove;
                    stopEvent = CharacterMoveEventHandler.RecorderArrive;
                    break;
                case NPCRole.Med:
                    moveEvent = CharacterMoveEventHandler.MedMove;
                    stopEvent = CharacterMoveEventHandler.MedArrive;
                    break;
                case NPCRole.Airway:
                    moveEvent = CharacterMoveEventHandler.AirwayMove;
                    stopEvent = CharacterMoveEventHandler.AirwayArrive;
                    break;
                case NPCRole.Compressor:
                    moveEvent = CharacterMoveEventHandler.CompressorMove;
                    stopEvent = CharacterMoveEventHandler.CompressorArrive;
                    break;
                case NPCRole.Helper:
                    moveEvent = CharacterMoveEventHandler.HelperMove;
                    stopEvent = CharacterMoveEventHandler.HelperArrive;
                    break;
                case NPCRole.Cardiologist:
                    moveEvent = CharacterMoveEventHandler.CardiologistMove;
                    stopEvent = CharacterMoveEventHandler.CardiologistArrive;
                    break;
            }
        }
    }
}
