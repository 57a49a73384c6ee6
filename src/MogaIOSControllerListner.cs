/*
 * Polls once a second for attached joysticks and, on each change, registers or removes a gamepad
 * control scheme in the game settings. Start builds and initialises the scheme before starting the
 * poll, so the Connected setter always has an instance to add. Adding also makes the scheme the
 * current control and spawns the splash prefab when one is assigned.
 */
using UnityEngine;
using System.Collections;

public class MogaIOSControllerListner : MonoBehaviour
{
    private MobaIOsControllerControl MobaIosController;
    private bool _connected;
    public PausingSplashScreen SplashScreenPrefab;
    private bool Connected
    {
        get { return _connected; }
        set
        {
            _connected = value;

            if (_connected && !GameManager.Instance.settings.controls.Contains(MobaIosController))
            {
                GameManager.Instance.settings.controls.Add(MobaIosController);
                GameManager.Instance.settings.CurrentControl = GameManager.Instance.settings.controls.IndexOf(MobaIosController);
                
                if (null != SplashScreenPrefab)
                {
                    Instantiate(SplashScreenPrefab);
                }
            }
            else if (!_connected && GameManager.Instance.settings.controls.Contains(MobaIosController))
            {
                GameManager.Instance.settings.controls.Remove(MobaIosController);
                // Resets to 0 only when the current index lies past the new end of the list.
                if (GameManager.Instance.settings.controls.Count - 1 < GameManager.Instance.settings.CurrentControl)
                {
                    GameManager.Instance.settings.CurrentControl = 0;
                }
            }
        }
    }
    private IEnumerator CheckForControllers()
    {
        while (true)
        {
            string[] controllers = Input.GetJoystickNames();
            // Connected changes only on a transition, so the list is not touched again while the
            // joystick count stays on the same side of zero.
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
        MobaIosController = new MobaIOsControllerControl();
        MobaIosController.init();
        StartCoroutine(CheckForControllers());
    }
	
}
