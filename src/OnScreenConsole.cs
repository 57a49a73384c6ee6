/*
 * Mirrors every Unity log message, optionally with its stack trace, into a scrollable IMGUI text
 * area. One instance is kept alive across scene loads.
 */
using UnityEngine;
using System.Text;

public class OnScreenConsole : MonoBehaviour
{
    static private OnScreenConsole _instance;
    [SerializeField]
    private bool LogStacktrace = false;

    private StringBuilder _consoleContent;
    private Vector2 _scrollPos = new Vector2();

    /// <summary>
    /// Constructing the GameObject with this component runs Awake at once, which sets _instance, so
    /// the getter returns the new console.
    /// </summary>
    public static OnScreenConsole Instance
    {
        get {
            if(_instance == null)
            {
                var go = new GameObject("_dummyConsole", typeof(OnScreenConsole));
                
            }
            return _instance;
        }
    }

    void Awake ()
    {
        // A second console destroys its own object, so the first one keeps the log callback and
        // the collected text.
        if( _instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad (gameObject);
        _instance = this;
        _consoleContent = new StringBuilder ();
        // From here on, every log message reaches HandleLog.
        Application.RegisterLogCallback (HandleLog);
    }

    public void AddLine(string line)
    {
        _consoleContent.AppendLine(line);
    }

    public void Clear()
    {
        // Remove(0, Length) empties the builder; otherwise the text only grows.
        _consoleContent.Remove(0, _consoleContent.Length);
    }


    void OnGUI()
    {
        // The scroll view is capped at 300 pixels wide.
        _scrollPos = GUILayout.BeginScrollView(_scrollPos, GUILayout.MaxWidth(300f));
        GUILayout.Label(_consoleContent.ToString());
        GUILayout.EndScrollView();
    }

    void HandleLog (string logString, string stackTrace, LogType type)
    {
        AddLine(logString);
        if(LogStacktrace)
        {
            AddLine(stackTrace);
        }
    }

}
