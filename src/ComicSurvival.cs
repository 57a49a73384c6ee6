/*
 * Survives scene loads until UseIt runs, which invokes the stored callback if one is set and then
 * destroys its own object.
 */
using UnityEngine;

public class ComicSurvival : MonoBehaviour
{
    private System.Action _callback;

    public System.Action Callback
    {
        get { return _callback; }
        set { _callback = value; }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void UseIt()
    {
        if(_callback!= null)
            _callback();
        
        Destroy(gameObject);
    }
}
