/*
 * Tracks IDestructable components inside this object's trigger volume and picks a target from
 * them. Trigger enter adds entries, trigger exit and RemoveFromAim remove them, and getCurrentAim
 * sorts the list and returns its first entry. While AimEnabled is false every entry point returns
 * early, so exits during that time are not recorded.
 */
using UnityEngine;
using System.Collections.Generic;

public class AimSystem : MonoBehaviour 
{
	private bool aimEnabled = true;

    private List<IDestructable> aimed = new List<IDestructable>();

    public bool AimEnabled
    {
        get { return aimEnabled; }
        set { aimEnabled = value; }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (!AimEnabled) return;
        MonoBehaviour[] objs = collider.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour obj in objs)
        {
            if (obj is IDestructable && obj != null)
            {
                // A duplicate makes the whole method return, so later components on the same
                // collider are not checked.
                foreach (IDestructable destructable in aimed)
                {
                    if (destructable == obj as IDestructable)
                        return;
                }
                aimed.Add(obj as IDestructable);
            }
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (!AimEnabled) return;
        MonoBehaviour[] objs = collider.GetComponents<MonoBehaviour>();
        foreach (MonoBehaviour obj in objs)
        {
            if (obj is IDestructable)
                aimed.Remove(obj as IDestructable);
        }
    }

    public IDestructable getCurrentAim()
    {
        if (!AimEnabled) return null;
        // The list is sorted in place on every call, so its stored order follows the latest sort.
        aimed.Sort(distanceSort);
        return aimed.Count > 0 ? aimed[0] : null;
    }

    public void RemoveFromAim(IDestructable destructable)
    {
        if (!AimEnabled) return;
        aimed.Remove(destructable);
    }

    /// <summary>
    /// Orders nulls last, then aimable before non-aimable, then nearer first; for example, x at 5
    /// units and y at 8 returns -1, which puts x ahead.
    /// </summary>
    private int distanceSort(IDestructable x, IDestructable y)
    {
        if (x == null)
            return 1;
        if (y == null)
            return -1;
        if (x.isAimable() && !y.isAimable())
            return -1;
        if (y.isAimable() && !x.isAimable())
            return 1;

        var xDistance = Vector3.Distance(transform.position, x.getTransform().position);
        var yDistance = Vector3.Distance(transform.position, y.getTransform().position);
        if (yDistance > xDistance)
        {
            return -1;
        }
        else if (yDistance < xDistance)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}
