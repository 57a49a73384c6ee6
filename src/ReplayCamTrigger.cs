/*
 * Moves the scene's main camera to fixed spots when the player ship passes through trigger
 * volumes, replacing RaceCamera control. Static counters shared by all triggers track how many
 * volumes the ship is inside and whether the camera currently looks at a fixed point or follows
 * the ship. Leaving the last volume hands control back to RaceCamera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReplayCamTrigger : MonoBehaviour
{
    public delegate void TriggerHandler(Collider other);

    [SerializeField]
    public LayerMask triggerMask;
    /// <summary>
    /// Shared by every trigger; overlapping volumes keep the replay camera active until the count
    /// returns to zero.
    /// </summary>
    private static int insideCamCount = 0;
    [SerializeField]
    private Transform cameraPosition;
    [SerializeField]
    private bool staticCam = false;
    [SerializeField]
    private Transform staticLookAtPoint;
    public TriggerHandler OnTriggerEnteredEvent;
    public TriggerHandler OnTriggerExitedEvent;
    public TriggerHandler OnTriggerStayedEvent;

    private Camera mC;
    private RaceCamera _raceCam;
    public float FOV=60;

    /// <summary>
    /// Also shared; setting it true ends any running followObject loop on its next frame.
    /// </summary>
    private static bool isStatic = true;

    protected void triggerEntered(Collider other)
    {
        PlayerShip ship = other.GetComponent<PlayerShip>();
        
        if (ship != null)
        {
            insideCamCount++;

            mC = RaceCamera.SceneMainCamera;
            _raceCam = mC.GetComponent<RaceCamera>();
            _raceCam.enabled = false;
            mC.fieldOfView = FOV;
            mC.transform.position = cameraPosition.position;

            // The first entry always follows the ship, even for a static camera; later entries
            // switch between following and a fixed look-at point.
            if (insideCamCount == 1
                ||
                (isStatic == true
                && staticCam == false))
            {
                StartCoroutine(followObject(mC.transform, ship.transform));

            }
            else if (isStatic == false
                && staticCam == true)
            {
                isStatic = true;
                mC.transform.LookAt(staticLookAtPoint);
            }
        }

    }

    protected void triggerExited(Collider other)
    {

        PlayerShip ship = other.GetComponent<PlayerShip>();
        if (ship != null)
        {
            insideCamCount--;
            if (insideCamCount == 0)
            {
                isStatic = true;
                _raceCam.Snap();
                _raceCam.RestoreFOV();
                _raceCam.enabled = true;
            }
        }
    }

    private IEnumerator followObject(Transform cam, Transform _object)
    {
        isStatic = false;
        while (!isStatic)
        {
            cam.LookAt(_object);
            yield return null;
        }
    }

    /// <summary>
    /// Resets the shared state so a disabled trigger does not leave the counter raised.
    /// </summary>
    void OnDisable()
    {
        insideCamCount = 0;
        isStatic = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // Tests the collider's layer bit, for example layer 8 as 256, against the mask.
        if ((triggerMask.value & 1 << other.gameObject.layer) != 0)
        {
            notifyTriggerEnter(other);
        }
    }
    void OnTriggerExit(Collider other)
    {
        if ((triggerMask.value & 1 << other.gameObject.layer) != 0)
        {
            notifyTriggerExit(other);
        }
    }

    void notifyTriggerEnter(Collider other)
    {
        triggerEntered(other);
        if (OnTriggerEnteredEvent != null)
        {
            OnTriggerEnteredEvent(other);
        }
    }
    void notifyTriggerExit(Collider other)
    {
        triggerExited(other);
        if (OnTriggerExitedEvent != null)
        {
            OnTriggerExitedEvent(other);
        }
    }



}
