/*
 * Base for car packets that turn a T into a Hashtable through a subclass, caching the result.
 * ToHashtable(T) fills the single shared table only on the first call after construction or after
 * InvalidatePacket. Every other call returns that table as it is, even when the source is a
 * different one.
 */
using System.Collections;

namespace MF1ServerOperations.Shared.Race
{
    public abstract class AbstractCarPacket<T>
    {
        protected Hashtable m_packet;
        private bool m_packetValid;

        public AbstractCarPacket()
        {
            m_packet = new Hashtable();
        }

        public abstract void FromHashtable(Hashtable from, T to);

        protected abstract void ToHashtable(T from, Hashtable to);

        public Hashtable ToHashtable(T source)
        {
            if (!m_packetValid)
            {
                ToHashtable(source, m_packet);
                m_packetValid = true;
            }
            return m_packet;
        }

        public void InvalidatePacket()
        {
            m_packetValid = false;
        }
    }
}
