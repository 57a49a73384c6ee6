/*
 * Exposes the most recently awakened instance through a static Instance, so other code can reach
 * externalCoroutinePrefab.
 */
using UnityEngine;

public class HelperObjectmanager : MonoBehaviour
{
    public ExternalCoroutineHandler externalCoroutinePrefab;

    private static HelperObjectmanager _instance = null;

    public static HelperObjectmanager Instance
    {
        get
        {
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
    }
}
