using UnityEngine;

/// <summary>
/// Sits on the main camera: glides to a preset view of whoever acts, and pans under a one-finger
/// drag unless an effect holds it still.
/// </summary>
public class CameraController : MonoBehaviour
{
    public static CameraController instance;

    public Transform patientView, leaderView, medView, airwayView;
    public float moveTime = 0.5f;       // Seconds of real time for a glide
    public float panSpeed = 0.01f;      // World units per pixel dragged

    private bool inhibited;
    private Transform target;
    private Vector3 startPos;
    private Quaternion startRot;
    private float moveElapsed;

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

    /// <summary>
    /// Glides on unscaled time, since a view change often comes just before the game freezes.
    /// </summary>
    void Update()
    {
        if (target != null)
        {
            moveElapsed += Time.unscaledDeltaTime;
            float t = moveElapsed / moveTime;
            transform.position = Vector3.Lerp(startPos, target.position, t);
            transform.rotation = Quaternion.Slerp(startRot, target.rotation, Mathf.Clamp01(t));
            if (t >= 1f)
            {
                target = null;
            }
        }
        else if (!inhibited && Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            Vector2 delta = Input.GetTouch(0).deltaPosition;
            transform.Translate(-delta.x * panSpeed, -delta.y * panSpeed, 0f);
        }
    }

    /// <summary>
    /// Roles without a view of their own (recorder, compressor, ...) keep the camera where it is.
    /// </summary>
    public void MoveToPosition(NPCRole role)
    {
        Transform view = null;
        switch (role)
        {
            case NPCRole.Patient:
                view = patientView;
                break;
            case NPCRole.Leader:
                view = leaderView;
                break;
            case NPCRole.Med:
                view = medView;
                break;
            case NPCRole.Airway:
                view = airwayView;
                break;
        }

        if (view != null)
        {
            target = view;
            startPos = transform.position;
            startRot = transform.rotation;
            moveElapsed = 0f;
        }
    }

    /// <summary>
    /// While inhibited, drags do not pan the camera.
    /// </summary>
    public void InhibitCameraMove(bool value)
    {
        inhibited = value;
    }
}
