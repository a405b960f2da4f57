/// <summary>
/// Fixed size history: Add overwrites the oldest entry once the buffer is full.
/// Buffer holds the entries (Count of them, from index 0), in storage order.
/// </summary>
public class CircleBuffer<T>
{
	private T[] m_buffer;
	private int m_next;
	private int m_count;

	public CircleBuffer(int size)
	{
		m_buffer = new T[size];
		m_next = 0;
		m_count = 0;
	}

	public T[] Buffer
	{
		get { return m_buffer; }
	}

	public int Count
	{
		get { return m_count; }
	}

	public void Add(T item)
	{
		m_buffer[m_next] = item;
		m_next = (m_next + 1) % m_buffer.Length;
		if (m_count < m_buffer.Length)
		{
			m_count++;
		}
	}

	/// <summary>
	/// Sets every entry to item; the buffer is then full
	/// </summary>
	public void Fill(T item)
	{
		for (int i = 0; i < m_buffer.Length; i++)
		{
			m_buffer[i] = item;
		}
		m_next = 0;
		m_count = m_buffer.Length;
	}
}
