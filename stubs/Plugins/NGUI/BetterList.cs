// Stand-in for NGUI's BetterList<T> (growable array used for widget geometry), written for this project's callers.
using System;

public class BetterList<T>
{
    public T[] buffer;
    public int size;

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
        buffer[size++] = item;
    }
}
