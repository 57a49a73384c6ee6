/*
 * Hands out integer object ids. Freed ids are reused first, in the order they were freed;
 * otherwise the counter counts up from 1. Clear forgets both the freed ids and the counter.
 */
using System.Collections.Generic;

public class NetworkObjectPool
{
    private List<int> _freeIds;
    private int currentMaxId;
    public NetworkObjectPool()
    {
        _freeIds = new List<int>();
        currentMaxId = 0;
    }

    public void FreeId(int id)
    {
        _freeIds.Add(id);
    }

    public int GetNewId()
    {
        if (_freeIds.Count > 0)
        {
            int ret = _freeIds[0];
            _freeIds.RemoveAt(0);
            return ret;
        }

        return ++currentMaxId;
    }

    public void Clear()
    {
        _freeIds.Clear();
        currentMaxId = 0;
    }
}
