// Stand-in for the Moga game-pad plugin: no pad is ever connected here, so the manager holds no controller and every read is idle.
using UnityEngine;

public class Moga_Controller
{
}

public class Moga_ControllerManager : MonoBehaviour
{
    public Moga_Controller sMogaController;
    public GameObject SplashScreen;
    public string p1AxisHorizontal, p1AxisLookVertical;
    public KeyCode p1ButtonA, p1ButtonB, p1ButtonX, p1ButtonY, p1ButtonL1, p1ButtonL2, p1ButtonR1, p1ButtonR2, p1ButtonDPadUp, p1ButtonDPadDown;
}

public static class Moga_Input
{
    public static bool GetKey(KeyCode key)
    {
        return false;
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return false;
    }

    public static float GetAxis(string axis)
    {
        return 0f;
    }
}
