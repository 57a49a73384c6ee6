/*
 * Shows the assigned objects while at least one joystick is reported and hides them otherwise,
 * polling Input.GetJoystickNames once a second from a coroutine.
 */
using UnityEngine;
using System.Collections;

public class PadConectionActivator : MonoBehaviour {
    public GameObject[] ObjectsToActivateWhenPadConnected;
    private bool _connected;
    private bool Connected
    {
        get { return _connected; }
        set
        {
            // SetActive is called only on a real change, so repeated assignments of the same value
            // leave the objects alone.
            if (_connected != value)
            {
                foreach (GameObject padObject in ObjectsToActivateWhenPadConnected)
                {
                    padObject.SetActive(value);
                }
            }
            _connected = value;
        }
    }
    IEnumerator CheckForControllers()
    {
        while (true)
        {
            string[] controllers = Input.GetJoystickNames();
            if (!Connected && controllers.Length > 0)
            {
                Connected = true;
                Debug.Log("Connected Device");
            }
            else if (Connected && controllers.Length == 0)
            {
                Connected = false;
                Debug.Log("Disconnected device");
            }
            yield return new WaitForSeconds(1);
        }
    }
    void Start()
    {
        // Start hides every object first so that their state matches the initial false of
        // _connected, which the setter's change check relies on.
        foreach (GameObject padObject in ObjectsToActivateWhenPadConnected)
        {
            padObject.SetActive(false);
        }
        StartCoroutine(CheckForControllers());
    }
    void OnDestroy() {
        StopAllCoroutines();
    }
}
