using System.Collections.Generic;

/// <summary>
/// The average of the last values added, over a fixed window.
/// </summary>
public class MovingAverage
{
    private readonly Queue<int> m_values = new Queue<int>();
    private readonly int m_window;
    private long m_sum;

    public MovingAverage(int window)
    {
        m_window = window;
    }

    public int Average
    {
        get { return m_values.Count == 0 ? 0 : (int)(m_sum / m_values.Count); }
    }

    public void Add(int value)
    {
        m_values.Enqueue(value);
        m_sum += value;
        if (m_values.Count > m_window)
        {
            m_sum -= m_values.Dequeue();
        }
    }
}
