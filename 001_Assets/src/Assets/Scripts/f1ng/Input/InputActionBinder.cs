/*
 * Maps one input action to two keys and optional modifier keys, and decides in Fire whether the
 * action triggers this frame, applying a repeat cooldown and the modifier rules.
 */
using UnityEngine;

public class InputActionBinder
{
	private KeyCode m_primaryModifierBinding;
	
	private KeyCode m_secondaryModifierBinding;
	
	/// <summary>
	/// True when either modifier binding is not KeyCode.None; the two modifier setters recompute it
	/// on every write.
	/// </summary>
	private bool m_hasModifier;
	

	
	public InputActionBinder(InputActionBinder other)
	{
        PrimaryBinding = other.PrimaryBinding;
        SecondaryBinding = other.SecondaryBinding;
        PrimaryModifierBinding = other.PrimaryModifierBinding;
        SecondaryModifierBinding = other.SecondaryModifierBinding;
        NoModifiersExplicit = other.NoModifiersExplicit;
        Action = other.Action;
        FireOncePerKeypress = other.FireOncePerKeypress;
        RepeatRate = other.RepeatRate;
        
        // The copy also takes over the last firing time, so it starts in the same cooldown state
        // as the original.
        m_lastFired = other.m_lastFired;
	}
	
	public InputActionBinder ()
	{		
	}
	
	public KeyCode PrimaryBinding {get;set;}
	public KeyCode SecondaryBinding{get;set;}
	public KeyCode PrimaryModifierBinding { get { return m_primaryModifierBinding; }
                                      set { m_primaryModifierBinding = value; 
                                            m_hasModifier = (m_primaryModifierBinding != KeyCode.None) || (m_secondaryModifierBinding != KeyCode.None); 
                                      }
	}
	public KeyCode SecondaryModifierBinding	{ get { return m_secondaryModifierBinding; } 
                                        set { m_secondaryModifierBinding = value; 
                                              m_hasModifier = (m_primaryModifierBinding != KeyCode.None) || (m_secondaryModifierBinding != KeyCode.None); 
                                        }
	}

	public bool NoModifiersExplicit {get;set;}//Should the action be fired only when no other Modifiers are present.

    public InputAction Action { get; set;}
    public bool FireOncePerKeypress { get; set; }
    public float RepeatRate { get; set; }
	
	/// <summary>
	/// The six keys checked when NoModifiersExplicit forbids any held modifier.
	/// </summary>
	private static KeyCode[] s_modifierKeys = { KeyCode.LeftShift, KeyCode.RightShift, KeyCode.LeftControl, KeyCode.RightControl, KeyCode.LeftAlt, KeyCode.RightAlt };
	/// <summary>
	/// float.MinValue makes the first cooldown check pass whatever RepeatRate is, so the first
	/// press can fire at once.
	/// </summary>
	private float m_lastFired = float.MinValue;
	/// <summary>
	/// If the cooldown has not passed, returns false without reading keys; for example, with
	/// RepeatRate 0.5 and a firing at time 10, a call at 10.3 returns false. With a modifier
	/// binding, the result becomes whether either modifier key is held. The firing time is updated
	/// only when this returns true.
	/// </summary>
	public  bool Fire(InputMonitor inputMonitor)
	{
		bool actionPressed = false;
		
		if (Time.time - m_lastFired >= RepeatRate)
		{
			    if (FireOncePerKeypress)
				 actionPressed = inputMonitor.GetKeyPressed(PrimaryBinding) || inputMonitor.GetKeyPressed(SecondaryBinding);
				else 
				 actionPressed = inputMonitor.GetKeyDown(PrimaryBinding) || inputMonitor.GetKeyDown(SecondaryBinding);

	            if (actionPressed)
	            {							
					if (NoModifiersExplicit)
					{
					    foreach(KeyCode modifier in s_modifierKeys)
						{
						    if (inputMonitor.GetKeyDown(modifier))
							{
							    actionPressed = false;
								break;
							}
						}
					}
					else if(m_hasModifier)
					{
					    actionPressed = inputMonitor.GetKeyDown(PrimaryModifierBinding) || inputMonitor.GetKeyDown(SecondaryModifierBinding);
					}
				}
        }
		
		if (actionPressed)
			m_lastFired = Time.time;
		
		return actionPressed;
	}
	
	
}
