using System;
using System.Collections.Generic;
using Master.Operations;

/// <summary>
/// Binds events to delegate functions and invokes them. Takes advantage of optimization
/// by the way the .NET framework binds delegates at runtime.
/// </summary>
public class GameEventRouter
{
    /// <summary>
    /// Combined slow handlers per code. A key can remain with a null value after every handler is
    /// unbound.
    /// </summary>
    private Dictionary<GameEventCode, MulticastDelegate> m_slowHandlers;
    /// <summary>
    /// Package type to create for each slow-handled code. A code has an entry only while it has at
    /// least one slow handler.
    /// </summary>
    private Dictionary<GameEventCode, Type> m_typeMap = new Dictionary<GameEventCode, Type>();
    private Dictionary<GameEventCode, Action<int, Dictionary<byte, object>>> m_fastHandlers;

    
    public GameEventRouter()
    {
        m_slowHandlers = new Dictionary<GameEventCode, MulticastDelegate>();
        m_fastHandlers = new Dictionary<GameEventCode, Action<int, Dictionary<byte, object>>>();
    }

    /// <summary>
    /// Slow - but good for bootstrapping and support for custom types
    /// </summary>
    public void BindSlowHandler<T>(GameEventCode code, Action<int, T> handler) where T : MF1ServerOperations.GamePackageEx
    {
        // Only the first T bound for a code is recorded. Later binds with another T for the same
        // code keep the first type.
        if (!m_typeMap.ContainsKey(code))
        {
            m_typeMap.Add(code, typeof(T));
        }
        if (!m_slowHandlers.ContainsKey(code))
        {
            m_slowHandlers.Add(code, handler);
        }
        else 
        {
            // The value is null when UnbindSlowHandler removed every handler but kept the key.
            if (m_slowHandlers[code] == null)
                m_slowHandlers[code] = handler;
            else
                m_slowHandlers[code] = (MulticastDelegate)Delegate.Combine(m_slowHandlers[code], handler);
        }
    }

    public void UnbindSlowHandler<T>(GameEventCode code, Action<int, T> handler) where T : MF1ServerOperations.GamePackageEx
    {
        if (m_slowHandlers.ContainsKey(code))
        {
            // RemoveAll drops every occurrence of handler, not just the last. Dropping the type
            // mapping makes SlowHandleEvent return false for this code.
            m_slowHandlers[code] = (MulticastDelegate)Delegate.RemoveAll(m_slowHandlers[code], handler);
            if (m_slowHandlers[code] == null)
                m_typeMap.Remove(code);
        }
    }

    /// <summary>
    /// Fast - Create handlers based on Dicts - These are parsed by the system as the given code
    /// Will ALWAYS improve performance. Requires writing more code though.
    /// </summary>
    public void BindFastHandler(GameEventCode code, Action<int, Dictionary<byte, object>> handler)
    {
        if (!m_fastHandlers.ContainsKey(code))
        {
            m_fastHandlers.Add(code, handler);
        }
        else
        {
            // Binding the same handler twice makes it run twice per event.
            m_fastHandlers[code] += handler;
        }
    }

    public void UnbindFastHandler(GameEventCode code, Action<int, Dictionary<byte, object>> handler)
    {
        if (m_fastHandlers.ContainsKey(code))
        {
            // -= removes only the last occurrence. The key is removed once the list is empty, so
            // FastHandleEvent returns false again.
            m_fastHandlers[code] -= handler;
            if (m_fastHandlers[code] == null)
                m_fastHandlers.Remove(code);
        }
    }

    /// <summary>
    /// Fast - But that means no custom data types ..
    /// </summary>
    public bool FastHandleEvent(GameEventCode code, int actorNumber, Dictionary<byte, object> data)
    {
        // Fastest way to invoke delegates (but no support for ref/out)
        // Check fast handlers first
        if (m_fastHandlers.ContainsKey(code))
        {
            m_fastHandlers[code](actorNumber, data);
            return true;
        }
        return false;
    }
    public bool SlowHandleEvent(GameEventCode code, int actorNumber, Dictionary<byte, object> data)
    {
        // call slow handlers requires certain rules to be respected in terms of Data Parameters
        // Slow invocation (via reflection), easier to write for devs though
        Type t = null;
        // A mapped type implies a non-null slow handler, because binding adds both and unbinding
        // removes the type when the handlers become null.
        m_typeMap.TryGetValue(code, out t);
        if (t != null)
        {
            // T needs a public parameterless constructor, as InRaceEvent has. The base
            // GamePackageEx constructors all take arguments.
            MF1ServerOperations.GamePackageEx package = (MF1ServerOperations.GamePackageEx)Activator.CreateInstance(t);
            package.FromParameters(data);
            // Slow, but more flexible
            // this is REALLY SLOW CODE...use with CAUTION!
            m_slowHandlers[code].DynamicInvoke(actorNumber, package);
            return true;
        }
        return false;
    }
}
