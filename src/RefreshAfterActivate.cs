using System;
using UnityEngine;

/// <summary>
/// Component that invokes OnEnableAction in Late Update once the object has become active
/// </summary>
public class RefreshAfterActivate : MonoBehaviour
{
    private bool _wasActive;
    public Action OnEnableAction;
    public virtual void OnDisable()
    {
        _wasActive = false;
    }

    void LateUpdate()
    {
        if (!_wasActive && gameObject.activeInHierarchy)
        {
            _wasActive = true;
            if (OnEnableAction != null) OnEnableAction();
        }

    }
}
