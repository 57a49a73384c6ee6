/*
 * Shows a splash screen while hiding the game UI, and destroys itself when its child button is
 * released. Awake fires the HUD pause button's up handler, then finds the top ancestor of the
 * first camera child named Anchor and deactivates it. OnDisable reactivates that root, and it also
 * runs when CloseSplash destroys the object.
 */
using UnityEngine;

public class PausingSplashScreen : MonoBehaviour
{
    public GameObject splashScreen;
    public float showFor = 25;

    GameObject lastActiveUI;
    public HUDButton button;

    float isShowingFor;

    private HUD hud;

    void Awake()
    {
        hud = FindObjectOfType<HUD>();
        if (null != hud)
        {
            hud.pauseButton.OnButtonUp();
        }
        Debug.Log("Awake");


        Debug.Log("Camera count " + Camera.allCameras.Length);

        foreach (Camera camera in Camera.allCameras)
        {
            Transform anchor = camera.transform.FindChild("Anchor");
            if (null != anchor)
            {
                // Climbing to the hierarchy root hides the whole UI tree holding the anchor, not
                // just the anchor.
                while (null != anchor.parent)
                {
                    anchor = anchor.parent;
                }
                lastActiveUI = anchor.gameObject;
                break;
            }
        }

        if (null != lastActiveUI)
        {
            lastActiveUI.SetActive(false);
        }
        splashScreen.SetActive(true);
    }

    void OnEnable()
    {
        Debug.Log("OnEnable");

        button = GetComponentInChildren<HUDButton>();
        if (null != button)
        {
            button.OnButtonUp += CloseSplash;
        }
        else
        {
            Debug.Log("didnt attach event");
        }
    }

    void Update() {
        if (isShowingFor > showFor)
        {
            CloseSplash();
        }
    }


    void OnDisable()
    {
        Debug.Log("OnDisable");
        if (null != lastActiveUI)
        {
            lastActiveUI.SetActive(true);
        }
    }

    void CloseSplash()
    {
        Debug.Log("CloseSplash");

        if (null != button)
        {
            // Removed before destruction so the button's delegate stops referring to this handler.
            button.OnButtonUp -= CloseSplash;
        }
        Destroy(gameObject);
    }
}
