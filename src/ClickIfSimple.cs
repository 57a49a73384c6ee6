/*
 * In the simple version, Start sends OnClick to its own object and, after a short wait,
 * deactivates the nearest ancestor named by mainMenuName. A static timestamp limits this to once
 * every five seconds across all instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClickIfSimple : MonoBehaviour {
    /// <summary>
    /// Shared by all instances; the initial -10 lets the first Start pass the check, e.g. at
    /// realtime 0 it tests -10 &lt; -5.
    /// </summary>
    static float lastClickTime = -10;
    private string mainMenuName = "01.Main_Menu";
	void Start ()
    {
	
        if (GameManager.Instance.IsSimpleVersion
            && lastClickTime < Time.realtimeSinceStartup - 5)
        {
            lastClickTime = Time.realtimeSinceStartup;
            Debug.Log("Clicking");
            var mainMenu = getMainMenu();
            if (null != mainMenu)
            {
                StartCoroutine(deactivate(0.1f, mainMenu.gameObject));
            }                
        }
	}
    /// <summary>
    /// Waits a frame before sending OnClick, then another frame plus time seconds before hiding
    /// target, which is null-checked because it may be gone by then.
    /// </summary>
    IEnumerator deactivate(float time, GameObject target)
    {
        yield return new WaitForEndOfFrame();
        SendMessage("OnClick");
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(time);
        if (null != target)
        {
            target.SetActive(false);
        }
        
    }

    /// <summary>
    /// Walks up from this transform itself through its parents and returns the first one named
    /// mainMenuName, or null once the root has been passed.
    /// </summary>
    private Transform getMainMenu()
    {
        var parent = transform;
        Transform mainMenu = null;
        do
        {
            if (mainMenuName == parent.name)
            {
                mainMenu = parent;
                break;
            }

            parent = parent.parent;


        } while (null != parent);
        return mainMenu;
    }
}
