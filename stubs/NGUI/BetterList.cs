// Stand-in for NGUI's BetterList<T> (an Asset Store UI package that no registry serves): a growable
// list with only the members that this project calls.
using System.Collections.Generic;

public class BetterList<T>
{
    private readonly List<T> m_items = new List<T>();

    public int size { get { return m_items.Count; } }

    public void Add(T item) { m_items.Add(item); }

    public void Clear() { m_items.Clear(); }

    public IEnumerator<T> GetEnumerator() { return m_items.GetEnumerator(); }
}
