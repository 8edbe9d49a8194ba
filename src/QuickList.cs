using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Expandable array-backed list. Does not feature any costly Linq operations.
/// </summary>

public class QuickList<T>
{
	/// <summary>
	/// Slots from m_size up to the buffer length are unused; they are reset to default on Clear and
	/// removal so stale references are not kept alive.
	/// </summary>
	public T[] m_buffer;
	public int m_size = 0;

	/// <summary>
	/// Constructor.
	/// </summary>
	public QuickList () { m_buffer = new T[8]; }
	public QuickList (int capacity) { m_buffer = new T[capacity]; }

	/// <summary>
	/// Add a new item to the list.
	/// </summary>

	public void Add (T item)
	{
		// A null buffer appears after Release or after ToArray on an empty list, so Add
		// reallocates instead of failing.
		if (m_buffer == null || m_size == m_buffer.Length) AllocateMore();
		m_buffer[m_size++] = item;
	}

	public void AddRange (IEnumerable<T> enumerable)
	{
		IEnumerator<T> enumerator = enumerable.GetEnumerator();
		while(enumerator.MoveNext())
			Add(enumerator.Current);
	}

	/// <summary>
	/// Grow the buffer to make room for more items.
	/// </summary>

	void AllocateMore()
	{
		// Doubles with a floor of 32, so a default list grows 8 to 32 to 64, and a capacity of 0
		// also becomes 32.
		T[] newList = (m_buffer == null) ? new T[32] : new T[Mathf.Max(m_buffer.Length << 1, 32)];
		if (m_buffer != null && m_size > 0) m_buffer.CopyTo(newList, 0);
		m_buffer = newList;
	}

	/// <summary>
	/// Clear the array by resetting its size to zero. Note that the array is not actually set to null.
	/// </summary>

	public void Clear()
	{
		m_size = 0;
		if (m_buffer == null) return;
		// Wipes the whole buffer, not just the first m_size items, at a cost linear in capacity.
		for (int i = m_buffer.Length; i-- > 0; )
			m_buffer[i] = default(T);
	}

	/// <summary>
	/// Clear the array and release the used memory.
	/// </summary>

	public void Release()
	{
		m_size = 0;
		m_buffer = null;
	}

	/// <summary>
	/// Remove the specified item from the list. Note that RemoveAt() is faster and is advisable if you already know the index.
	/// </summary>

	public void Remove (T item)
	{
		if (m_buffer != null)
		{
			EqualityComparer<T> comp = EqualityComparer<T>.Default;

			for (int i = 0; i < m_size; ++i)
			{
				if (comp.Equals(m_buffer[i], item))
				{
					--m_size;
					m_buffer[i] = default(T);
					// Shifts the tail left by one to keep order, so removal is linear; only the
					// first match is removed.
					for (int b = i; b < m_size; ++b) m_buffer[b] = m_buffer[b+1];
					m_buffer[m_size] = default(T);
					return;
				}
			}
		}
	}

	/// <summary>
	/// Remove an item at the specified index.
	/// </summary>

	public void RemoveAt(int index)
	{
		// A negative index is not caught here and throws when the buffer is indexed.
		if (m_buffer != null && index < m_size)
		{
			--m_size;
			m_buffer[index] = default(T);
			for (int b = index; b < m_size; ++b) m_buffer[b] = m_buffer[b + 1];
			m_buffer[m_size] = default(T);
		}
	}

	public int Count { get { return m_size; } }

	/// <summary>
	/// Returns the internal buffer itself, not a copy, and it is null when the list is empty; later
	/// changes to the list reach the returned array.
	/// </summary>
	public T[] ToArray() { Trim(); return m_buffer; }

	/// <summary>
	/// Trim the unnecessary memory, resizing the buffer to be of 'm_size' size.
	/// Call this function only when you are sure that the buffer won't be changed anymore.
	/// </summary>

	void Trim ()
	{
		if(m_size > 0)
		{
			if (m_size < m_buffer.Length)
			{
				T[] newList = new T[m_size];
                for (int i = 0; i < m_size; ++i) newList[i] = m_buffer[i];
				m_buffer = newList;
			}
		}
		else m_buffer = null;
	}

	/// <summary>
	/// Direct buffer access.
	/// </summary>

	public T this[int i]
	{
		// Indexes the raw buffer, so indices from Count up to capacity return leftover default
		// values rather than throwing.
		get { return m_buffer[i]; }
		set { m_buffer[i] = value; }
	}
}
