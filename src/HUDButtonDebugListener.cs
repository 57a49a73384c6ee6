/*
 * Logs HUDButton up, down and hover events with the object name and the current stack trace, each
 * kind gated by its own inspector flag. Awake caches the button, which RequireComponent guarantees
 * is present. Handlers are attached in OnEnable and removed in OnDisable, so a disabled component
 * logs nothing.
 */
using UnityEngine;

[RequireComponent(typeof(HUDButton))]
public class HUDButtonDebugListener : MonoBehaviour
{
    public bool onDown = false;
    public bool onUp = false;
    public bool onHover = false;
    
    private HUDButton button;

    void Awake()
    {
        button = GetComponent<HUDButton>();
    }

    void OnEnable()
    {
        Register();
    }

    void OnDisable()
    {
        Unregister();
    }

    /// <summary>
    /// Keep Register and Unregister paired; a handler added here but not removed there stays
    /// subscribed after disabling.
    /// </summary>
    void Register()
    {
        button.OnButtonUp += Up;
        button.OnButtonDown += Down;
        button.OnButtonHover += Hover;
    }

    void Unregister()
    {
        button.OnButtonUp -= Up;
        button.OnButtonDown -= Down;
        button.OnButtonHover -= Hover;
    }

    void Up()
    {
        if (onUp)
        {
            Debug.Log(string.Format("Button {0} triggers onUp event", name));
			Debug.Log(StackTraceUtility.ExtractStackTrace());
            
			
        }
    }

    void Down()
    {
        if (onDown)
        {
            Debug.Log(string.Format("Button {0} triggers onDown event", name));
			Debug.Log(StackTraceUtility.ExtractStackTrace());
 
			
        }
    }

    void Hover()
    {
        if (onHover)
        {
            Debug.Log(string.Format("Button {0} triggers onHover event", name));
			Debug.Log(StackTraceUtility.ExtractStackTrace());
			
 
        }
    }
}
