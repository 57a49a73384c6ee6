/*
 * A HUDButton whose lock overlay object is shown or hidden by Lock.
 */
using UnityEngine;

public class LockableButton : HUDButton
{
    public GameObject LockedButtonRoot;

    public void Lock(bool isLocked)
    {
        LockedButtonRoot.SetActive(isLocked);
    }
}
