// Stand-in for NGUI's UICamera (event dispatcher of a UI camera: touches, keys, selection), written for this project's callers.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> cameras = new List<UICamera>();
    static GameObject mSelected;
    static bool submitDown;

    public static Camera currentCamera;
    public static GameObject hoveredObject;
    public static Vector2 lastTouchPosition;

    // The old selection hears OnSelect(false) before the new one hears OnSelect(true).
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            Notify(old, "OnSelect", false);
            Notify(value, "OnSelect", true);
        }
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    // Host API: a tap on target (hover, selection, press, release, click).
    public static void HostClick(GameObject target)
    {
        if (!Reaches(target)) return;
        hoveredObject = target;
        selectedObject = target;
        Notify(target, "OnHover", true);
        Notify(target, "OnPress", true);
        Notify(target, "OnPress", false);
        Notify(target, "OnClick", null);
    }

    // Host API: only a press or a release on target.
    public static void HostPress(GameObject target, bool pressed)
    {
        if (Reaches(target)) Notify(target, "OnPress", pressed);
    }

    // A touch reaches an active object unless the UI camera above it is turned off.
    static bool Reaches(GameObject target)
    {
        if (!NGUITools.GetActive(target)) return false;
        UICamera owner = NGUITools.FindInParents<UICamera>(target);
        if (owner == null) owner = Main();
        else if (!owner.enabled) return false;
        Camera cam = owner != null ? owner.GetComponent<Camera>() : null;
        if (cam != null)
        {
            currentCamera = cam;
            Vector3 p = cam.WorldToScreenPoint(target.transform.position);
            lastTouchPosition = new Vector2(p.x, p.y);
        }
        return true;
    }

    static UICamera Main()
    {
        foreach (UICamera c in cameras)
            if (c != null && c.enabled && c.gameObject.activeInHierarchy) return c;
        return null;
    }

    void Awake()
    {
        cameras.Add(this);
        if (currentCamera == null) currentCamera = GetComponent<Camera>();
    }

    void OnDestroy()
    {
        cameras.Remove(this);
    }

    // Keyboard and pad: arrows go to the selection as OnKey, Return / pad button 0 press and click it.
    void Update()
    {
        if (Main() != this || mSelected == null) return;
        foreach (KeyCode k in new[] { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow })
            if (Input.GetKeyDown(k)) Notify(mSelected, "OnKey", k);
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.JoystickButton0))
        {
            submitDown = true;
            Notify(mSelected, "OnPress", true);
        }
        if (submitDown && (Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.JoystickButton0)))
        {
            submitDown = false;
            Notify(mSelected, "OnPress", false);
            Notify(mSelected, "OnClick", null);
        }
    }
}
