// Stand-in for NGUI's BetterList<T>: a growable array whose buffer and size are public.
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
    public T[] buffer;
    public int size = 0;

    public void Add(T item)
    {
        // Starts with 8 slots and doubles when full, while NGUI's BetterList starts with 32 slots.
        if (buffer == null) buffer = new T[8];
        else if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
        buffer[size++] = item;
    }

    public int IndexOf(T item)
    {
        if (buffer == null) return -1;
        EqualityComparer<T> cmp = EqualityComparer<T>.Default;
        for (int i = 0; i < size; ++i)
        {
            if (cmp.Equals(buffer[i], item)) return i;
        }
        return -1;
    }

    public bool Contains(T item)
    {
        return IndexOf(item) >= 0;
    }

    public bool Remove(T item)
    {
        int i = IndexOf(item);
        if (i < 0) return false;
        RemoveAt(i);
        return true;
    }

    public void RemoveAt(int index)
    {
        if (buffer == null || index < 0 || index >= size) return;
        --size;
        for (int i = index; i < size; ++i) buffer[i] = buffer[i + 1];
        buffer[size] = default(T);
    }

    /// <summary>
    /// Returns a new copy of the items, unlike NGUI, which trims its own buffer and returns that
    /// buffer.
    /// </summary>
    public T[] ToArray()
    {
        T[] arr = new T[size];
        if (size > 0) System.Array.Copy(buffer, arr, size);
        return arr;
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; ++i) yield return buffer[i];
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
