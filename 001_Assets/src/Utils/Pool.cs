using System;
using System.Collections.Generic;

namespace MicroF1.Utilities
{
    /// <summary>
    /// Keeps made items for reuse: GetFreeItem hands out a free one (making one when the pool may grow),
    /// FlagFreeItem takes one back.
    /// </summary>
    public class Pool<T> where T : class
    {
        private Func<T> m_factory;
        private bool m_grow;
        private Stack<T> m_freeItems = new Stack<T>();

        public Pool(Func<T> factory, int initialCount, bool grow)
        {
            m_factory = factory;
            m_grow = grow;
            for (int i = 0; i < initialCount; ++i)
            {
                m_freeItems.Push(factory());
            }
        }

        public T GetFreeItem()
        {
            if (m_freeItems.Count > 0)
            {
                return m_freeItems.Pop();
            }
            return m_grow ? m_factory() : null;
        }

        public void FlagFreeItem(T item)
        {
            if (item != null && !m_freeItems.Contains(item))
            {
                m_freeItems.Push(item);
            }
        }
    }
}
