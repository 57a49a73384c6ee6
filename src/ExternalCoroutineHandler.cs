/*
 * Lets code outside MonoBehaviours run coroutines and per-frame callbacks through this component.
 * OnUpdate subscribers are invoked each frame from Update, and CoroutineStart calls the given
 * factory to get the enumerator it starts.
 */
using System;
using System.Collections;
using UnityEngine;

public class ExternalCoroutineHandler : MonoBehaviour
{
    public event Action OnUpdate;

    public delegate IEnumerator SimpleCoroutine();

    private void Start()
    {
    }

    private void Update()
    {
        if (OnUpdate != null)
        {
            OnUpdate();
        }
    }

    public void CoroutineStart(SimpleCoroutine coroutineFunction)
    {
        StartCoroutine(coroutineFunction());
    }

    public void CoroutineStop(string nameFunction)
    {
        StopCoroutine(nameFunction);
    }

    public void CoroutineStopAll()
    {
        StopAllCoroutines();
    }
}
