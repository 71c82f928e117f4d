/*
 * Keeps this object turned toward the main camera every frame, either aiming at the camera's
 * position or copying the camera's rotation.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {

    public bool UsePosition;
    Camera cam;

    void Start()   {
        cam = Camera.main;
    }

    void Update() {
        if (UsePosition) {
            Vector3 diff = cam.transform.position - transform.position;
            diff.Normalize();
            // Forward is set along the camera-to-object line, pointing away from the camera.
            transform.rotation = Quaternion.LookRotation(-diff);
          } else {
            transform.rotation = cam.transform.rotation;
          }
    }
}
