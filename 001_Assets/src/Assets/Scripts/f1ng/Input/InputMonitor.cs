/*
 * An abstract input layer that keeps its own copy of the action-to-binder map and leaves raw key
 * state to subclasses through GetKeyDown and GetKeyPressed. GetAction passes the monitor itself to
 * the binder's Fire, so every key query goes back through the subclass. Binding queries and edits
 * only work on actions that were present when SetBindings ran. A fixed set of keys is reported as
 * not allowed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class InputMonitor
{
	/// <summary>
	/// Action keys are compared by value and hashed by their underlying integer.
	/// </summary>
	private Dictionary<InputAction, InputActionBinder> m_inputActionBinders = new Dictionary<InputAction, InputActionBinder>(new InputActionEqualityComparer());
    /// <summary>
    /// Read only by IsKeyAllowed; Fire and GetAction do not consult it.
    /// </summary>
    private HashSet<KeyCode> m_disabledKeys = new HashSet<KeyCode>();


    public InputMonitor()
    {
        m_disabledKeys.Add(KeyCode.LeftWindows);
        m_disabledKeys.Add(KeyCode.RightWindows);
        m_disabledKeys.Add(KeyCode.CapsLock);
        m_disabledKeys.Add(KeyCode.Escape);
        m_disabledKeys.Add(KeyCode.LeftCommand);
        m_disabledKeys.Add(KeyCode.RightCommand);
        m_disabledKeys.Add(KeyCode.F1);
        m_disabledKeys.Add(KeyCode.F2);
        m_disabledKeys.Add(KeyCode.F3);
        m_disabledKeys.Add(KeyCode.F4);
        m_disabledKeys.Add(KeyCode.F5);
        m_disabledKeys.Add(KeyCode.F6);
        m_disabledKeys.Add(KeyCode.F7);
        m_disabledKeys.Add(KeyCode.F8);
        m_disabledKeys.Add(KeyCode.F9);
        m_disabledKeys.Add(KeyCode.F10);
        m_disabledKeys.Add(KeyCode.F11);
        m_disabledKeys.Add(KeyCode.F12);
        m_disabledKeys.Add(KeyCode.F13);
        m_disabledKeys.Add(KeyCode.F14);
        m_disabledKeys.Add(KeyCode.F15);
    }


    private class InputActionEqualityComparer : IEqualityComparer<InputAction>
    {
        #region IEqualityComparer implementation

        public bool Equals(InputAction x, InputAction y)
        {
            return x == y;
        }

        public int GetHashCode(InputAction obj)
        {
            return (int)obj;
        }

        #endregion
    }

	public void SetBindings(Dictionary<InputAction, InputActionBinder> bindings)
	{
        // Replaces the whole map with copies of the given binders, so later rebinding and firing
        // state never touch the caller's dictionary.
        m_inputActionBinders.Clear();
        foreach (var keyValuePair in bindings)
		{
            m_inputActionBinders.Add(keyValuePair.Key, new InputActionBinder(keyValuePair.Value));
        }
    }
    
    /// <summary>
    /// In UnityInputMonitor this reports whether the key is held, while GetKeyPressed reports
    /// whether it went down this frame.
    /// </summary>
    public abstract bool GetKeyDown(KeyCode key);    
    
    public abstract bool GetKeyPressed(KeyCode key);

    //function which returns the current bound key
    public KeyCode GetPrimaryBinding(InputAction action)
    {
        // Returns KeyCode.None for an action that has no binder.
        KeyCode key = KeyCode.None;
        if (m_inputActionBinders.ContainsKey(action))
        {
            key = m_inputActionBinders[action].PrimaryBinding;
        }
        return key;
    }

    //function which returns the current bound key
    public KeyCode GetSecondaryBinding(InputAction action)
    {
        KeyCode key = KeyCode.None;
        if (m_inputActionBinders.ContainsKey(action))
        {
            key = m_inputActionBinders[action].SecondaryBinding;
        }
        return key;
    }

    //assign a key to the primary binding
    public void BindPrimary(InputAction action, KeyCode key)
    {
        // Actions with no binder are ignored silently; these methods cannot add new actions.
        if (m_inputActionBinders.ContainsKey(action))
        {
            m_inputActionBinders[action].PrimaryBinding = key;
        }
    }

     //assign a key to the seconary binding
    public void BindSecondary(InputAction action, KeyCode key)
    {
        if (m_inputActionBinders.ContainsKey(action))
        {
            m_inputActionBinders[action].SecondaryBinding = key;
        }
    }

    public void UnbindPrimary(InputAction action)
    {
        if (m_inputActionBinders.ContainsKey(action))
        {
            m_inputActionBinders[action].PrimaryBinding = KeyCode.None;
        }
    }

    public void UnbindSecondary(InputAction action)
    {
        if (m_inputActionBinders.ContainsKey(action))
        {
            m_inputActionBinders[action].SecondaryBinding = KeyCode.None;
        }
    }

	public bool GetAction(InputAction action)
	{
	    // Returns false for an action with no binder; otherwise the binder decides, and it also
	    // updates its own cooldown state.
	    if (m_inputActionBinders.ContainsKey(action))
		{
		    return m_inputActionBinders[action].Fire(this);
		}
		
        return false;
	}                

    
    public InputAction IsKeyUsed(KeyCode kc)
	{
		// Returns the first action whose primary or secondary key matches, in the dictionary's
		// enumeration order; modifier bindings are not checked. Passing KeyCode.None matches any
		// action with an empty slot.
		InputAction action = InputAction.None;

		foreach (var keyValuePair in m_inputActionBinders)
		{		    
			InputActionBinder inputActionBinder = keyValuePair.Value;
            if (inputActionBinder.PrimaryBinding == kc || inputActionBinder.SecondaryBinding == kc)
			{
                action = keyValuePair.Key;
				break;
			}
		}
		
		return action;
	}


    public bool IsKeyAllowed(KeyCode kc)
    {
        // True for any key not in the disabled set built in the constructor.
        return !m_disabledKeys.Contains(kc);
    }
}
