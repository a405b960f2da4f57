using System.Collections.Generic;

/// <summary>
/// Binary heap of values keyed by priority; the lowest priority comes out first (the open list of the waypoint search)
/// </summary>
public class PriorityQueue<TPriority, TValue>
{
	private List<KeyValuePair<TPriority, TValue>> m_heap = new List<KeyValuePair<TPriority, TValue>>();
	private IComparer<TPriority> m_priorityComparer = Comparer<TPriority>.Default;

	public bool IsEmpty
	{
		get { return m_heap.Count == 0; }
	}

	public void Enqueue(TPriority priority, TValue value)
	{
		m_heap.Add(new KeyValuePair<TPriority, TValue>(priority, value));
		SiftUp(m_heap.Count - 1);
	}

	/// <summary>
	/// Removes and returns the value with the lowest priority
	/// </summary>
	public TValue DequeueValue()
	{
		TValue value = m_heap[0].Value;
		RemoveAt(0);
		return value;
	}

	/// <summary>
	/// Removes the entry with this priority and value; false when there is none
	/// </summary>
	public bool Remove(KeyValuePair<TPriority, TValue> item)
	{
		EqualityComparer<TValue> valueComparer = EqualityComparer<TValue>.Default;
		for (int i = 0; i < m_heap.Count; i++)
		{
			if (m_priorityComparer.Compare(m_heap[i].Key, item.Key) == 0 && valueComparer.Equals(m_heap[i].Value, item.Value))
			{
				RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	private void RemoveAt(int index)
	{
		int last = m_heap.Count - 1;
		m_heap[index] = m_heap[last];
		m_heap.RemoveAt(last);

		if (index < m_heap.Count)
		{
			SiftDown(index);
			SiftUp(index);
		}
	}

	private void SiftUp(int index)
	{
		while (index > 0)
		{
			int parent = (index - 1) / 2;
			if (m_priorityComparer.Compare(m_heap[index].Key, m_heap[parent].Key) >= 0)
			{
				break;
			}
			Swap(index, parent);
			index = parent;
		}
	}

	private void SiftDown(int index)
	{
		int count = m_heap.Count;
		while (true)
		{
			int left = index * 2 + 1;
			int right = left + 1;
			int smallest = index;

			if (left < count && m_priorityComparer.Compare(m_heap[left].Key, m_heap[smallest].Key) < 0)
			{
				smallest = left;
			}
			if (right < count && m_priorityComparer.Compare(m_heap[right].Key, m_heap[smallest].Key) < 0)
			{
				smallest = right;
			}
			if (smallest == index)
			{
				break;
			}
			Swap(index, smallest);
			index = smallest;
		}
	}

	private void Swap(int a, int b)
	{
		KeyValuePair<TPriority, TValue> tmp = m_heap[a];
		m_heap[a] = m_heap[b];
		m_heap[b] = tmp;
	}
}
