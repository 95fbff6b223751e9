/*
 * Orbits the attached transform around the world origin about the vertical axis, and zooms by
 * moving it along its own forward axis, all from Update. Inside the editor, horizontal mouse
 * motion rotates while the left button is held, and the scroll wheel zooms. In a built player, a
 * one-finger drag rotates and a two-finger pinch zooms. Each zoom step is gated by the current
 * height against the 4 to 15 band, checked before the step, so one step can end slightly outside
 * it.
 */
using UnityEngine;

public class CameraRotateAround : MonoBehaviour {

    /// <summary>
    /// Set while the left mouse button is held in the editor, or on a device while a single,
    /// non-zoom drag moved this frame; cleared in OnEnable.
    /// </summary>
    public bool inputDetected;
    public bool isZooming;

    private float currTouchDist;
    private float lastTouchDist;
    private float zoomFactor;

    private Vector2 currTouch1;
    private Vector2 currTouch2;
    private Vector2 lastTouch1;
    private Vector2 lastTouch2;

    /// <summary>
    /// Degrees per second per unit of mouse axis: a Mouse X of 0.5 at 60 fps turns 0.5 * 100 / 60,
    /// about 0.83 degrees.
    /// </summary>
    float cameraSpeed = 100f;
    float cameraSpeedMobile = 100f;

    void OnEnable() {
        inputDetected = false;
    }

    void Update() {
        if (Application.isEditor) {
            if (Input.GetMouseButtonDown(0)) {
                inputDetected = true;
            }

            if (Input.GetMouseButtonUp(0)) {
                inputDetected = false;
            }

            if (inputDetected) {
                this.transform.RotateAround(new Vector3(0, 0, 0), new Vector3(0, 1f, 0), Input.GetAxisRaw("Mouse X") * cameraSpeed * Time.deltaTime);
            }

            if (this.transform.position.y >= 4f && Input.GetAxis("Mouse ScrollWheel") > 0f) {
                this.transform.Translate(Vector3.forward * (Input.GetAxis("Mouse ScrollWheel") * cameraSpeed * Time.deltaTime));
            }
            if (this.transform.position.y <= 15f && Input.GetAxis("Mouse ScrollWheel") < 0f) {
                this.transform.Translate(Vector3.forward * (Input.GetAxis("Mouse ScrollWheel") * cameraSpeed * Time.deltaTime));
            }
        } else {
            if (Input.touchCount > 0) {
                // isZooming still holds the previous frame's value here, because it is updated
                // further down, so a drag is ignored while last frame's pinch continues.
                if (Input.GetTouch(0).phase == TouchPhase.Moved && !isZooming) {
                    Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                    this.transform.RotateAround(new Vector3(0, 0, 0), new Vector3(0, 1f, 0), touchDeltaPosition.x * cameraSpeedMobile * Time.deltaTime);
                    inputDetected = true;
                } else {
                    inputDetected = false;
                }
            } else {
                inputDetected = false;
            }

            if (Input.touchCount > 1) {
                isZooming = true;
                if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved) {
                    currTouch1 = Input.GetTouch(0).position;
                    currTouch2 = Input.GetTouch(1).position;

                    // Previous positions are rebuilt from this frame's deltas, so the two
                    // distances compare only before and after this frame's movement.
                    lastTouch1 = currTouch1 - Input.GetTouch(0).deltaPosition;
                    lastTouch2 = currTouch2 - Input.GetTouch(1).deltaPosition;

                    currTouchDist = (currTouch1 - currTouch2).magnitude;
                    lastTouchDist = (lastTouch1 - lastTouch2).magnitude;
                } else {
                    lastTouchDist = currTouchDist;
                }
            } else {
                isZooming = false;
            }

            // When neither touch moved this frame, the two distances are equal and nothing moves.
            if (isZooming) {
                // Spreading the fingers makes this negative and moves forward: last 100, current
                // 120 gives -20, which moves 20 * 5 = 100 units per second. Pinching in makes it
                // positive and moves backward.
                zoomFactor = lastTouchDist - currTouchDist;

                if (zoomFactor < 0) {
                    if (this.transform.position.y > 4f) {
                        this.transform.Translate(Vector3.forward * (-zoomFactor * 5f) * Time.deltaTime);
                    }
                }
                if (zoomFactor > 0) {
                    if (this.transform.position.y < 15f) {
                        this.transform.Translate(Vector3.forward * (-zoomFactor * 5f) * Time.deltaTime);
                    }
                }
            }
        }
    }
}
