/*
 * Switches its object off on enable in the simple version unless dontBlock is set.
 */
using UnityEngine;

public class BlockEnableForSimple : MonoBehaviour
{
    public bool dontBlock;

	void OnEnable () 
    {
	    if (GameManager.Instance.IsSimpleVersion && !dontBlock)
	    {
            gameObject.SetActive(false);
	    }
	}

}
