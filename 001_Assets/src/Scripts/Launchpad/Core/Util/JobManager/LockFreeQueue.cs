using System.Threading;

/// <summary>
/// Unbounded first-in first-out queue that many threads can use at once without locks
/// (Michael and Scott's linked queue; the head is always a dummy node)
/// </summary>
public class LockFreeQueue<T>
{
	private class Node
	{
		public T m_item;
		public Node m_next;
	}

	private Node m_head;
	private Node m_tail;

	public LockFreeQueue()
	{
		m_head = new Node();
		m_tail = m_head;
	}

	public void Enqueue(T item)
	{
		Node node = new Node();
		node.m_item = item;

		while (true)
		{
			Node tail = m_tail;
			Node next = tail.m_next;

			if (tail != m_tail)
			{
				continue;
			}

			if (next == null)
			{
				// link the node at the end, then try to swing the tail to it
				if (Interlocked.CompareExchange(ref tail.m_next, node, null) == null)
				{
					Interlocked.CompareExchange(ref m_tail, node, tail);
					return;
				}
			}
			else
			{
				// the tail is behind: help move it on
				Interlocked.CompareExchange(ref m_tail, next, tail);
			}
		}
	}

	/// <summary>
	/// Takes the oldest item; false when the queue is empty
	/// </summary>
	public bool Dequeue(out T item)
	{
		while (true)
		{
			Node head = m_head;
			Node tail = m_tail;
			Node next = head.m_next;

			if (head != m_head)
			{
				continue;
			}

			if (head == tail)
			{
				if (next == null)
				{
					item = default(T);
					return false;
				}
				Interlocked.CompareExchange(ref m_tail, next, tail);
			}
			else
			{
				T value = next.m_item;
				if (Interlocked.CompareExchange(ref m_head, next, head) == head)
				{
					item = value;
					return true;
				}
			}
		}
	}
}
