/*
 * Declares the default key bindings as two static dictionaries keyed by action, one for gameplay
 * and one for front-end menus. Each binder repeats its action, sets RepeatRate to 0 so there is no
 * cooldown between firings, and picks between firing on every frame a key is held and firing once
 * per press. InputMonitor.SetBindings copies each binder, so rebinding through a monitor leaves
 * these defaults unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionMaps
{
	/// <summary>
	/// Accelerate, Brake, Reverse and Boost fire on every frame their key is held, while DRS,
	/// ResetCar and Pause fire once per press. Brake has no key in either slot, and no action here
	/// uses modifiers.
	/// </summary>
	public static readonly Dictionary<InputAction, InputActionBinder> DefaultGameActionBindings = new Dictionary<InputAction, InputActionBinder>
	{
	    {InputAction.Accelerate,
	    new InputActionBinder
	    {Action = InputAction.Accelerate, RepeatRate = 0f, FireOncePerKeypress = false,
	        PrimaryBinding = KeyCode.W, SecondaryBinding = KeyCode.Mouse0,
	        PrimaryModifierBinding = KeyCode.None, SecondaryModifierBinding = KeyCode.None, NoModifiersExplicit = false}
	    },

	    {InputAction.Brake,
	    new InputActionBinder
	    {Action = InputAction.Brake, RepeatRate = 0f, FireOncePerKeypress = false,
	        PrimaryBinding = KeyCode.None, SecondaryBinding = KeyCode.None,
	        PrimaryModifierBinding = KeyCode.None, SecondaryModifierBinding = KeyCode.None, NoModifiersExplicit = false}
	    },

        {InputAction.Reverse,
	    new InputActionBinder
	    {Action = InputAction.Reverse, RepeatRate = 0f, FireOncePerKeypress = false,
	        PrimaryBinding = KeyCode.S, SecondaryBinding = KeyCode.Mouse1,
	        PrimaryModifierBinding = KeyCode.None, SecondaryModifierBinding = KeyCode.None, NoModifiersExplicit = false}
	    },

	    {InputAction.Boost,
	    new InputActionBinder
	    {Action = InputAction.Boost, RepeatRate = 0f, FireOncePerKeypress = false,
	        PrimaryBinding = KeyCode.Space, SecondaryBinding = KeyCode.Mouse2,
	        PrimaryModifierBinding = KeyCode.None, SecondaryModifierBinding = KeyCode.None, NoModifiersExplicit = false}
	    },

	    {InputAction.DRS,
	    new InputActionBinder
	    {Action = InputAction.DRS, RepeatRate = 0f, FireOncePerKeypress = true,
	        PrimaryBinding = KeyCode.D, SecondaryBinding = KeyCode.None,
	        PrimaryModifierBinding = KeyCode.None, SecondaryModifierBinding = KeyCode.None, NoModifiersExplicit = false}
	    },

	    {InputAction.ResetCar,
	    new InputActionBinder
	    {Action = InputAction.ResetCar, RepeatRate = 0f, FireOncePerKeypress = true,
	        PrimaryBinding = KeyCode.Backspace, SecondaryBinding = KeyCode.R,
	        PrimaryModifierBinding = KeyCode.None, SecondaryModifierBinding = KeyCode.None, NoModifiersExplicit = false}
	    },

	    {InputAction.Pause,
	    new InputActionBinder
	    {Action = InputAction.Pause, RepeatRate = 0f, FireOncePerKeypress = true,
	        PrimaryBinding = KeyCode.P, SecondaryBinding = KeyCode.None,
	        PrimaryModifierBinding = KeyCode.None, SecondaryModifierBinding = KeyCode.None, NoModifiersExplicit = false}
	    }
	};

	/// <summary>
	/// Tab alone fires NextUIElement, because NoModifiersExplicit rejects it whenever Shift,
	/// Control or Alt is held. Shift+Tab fires PreviousUIElement through its modifier bindings, so
	/// the two never fire together. Advance accepts Return or the keypad Enter.
	/// </summary>
	public static readonly Dictionary<InputAction, InputActionBinder> DefaultFrontEndActionBindings = new Dictionary<InputAction, InputActionBinder>
	{
  {InputAction.NextUIElement,
      new InputActionBinder
      {Action = InputAction.NextUIElement, RepeatRate = 0f, FireOncePerKeypress = true,
        PrimaryBinding = KeyCode.Tab,  SecondaryBinding = KeyCode.None,
        PrimaryModifierBinding = KeyCode.None, SecondaryModifierBinding = KeyCode.None, NoModifiersExplicit = true}
      },

  {InputAction.PreviousUIElement,
      new InputActionBinder
      {Action = InputAction.PreviousUIElement, RepeatRate = 0f, FireOncePerKeypress = true,
        PrimaryBinding = KeyCode.Tab, SecondaryBinding = KeyCode.None,
        PrimaryModifierBinding = KeyCode.LeftShift, SecondaryModifierBinding = KeyCode.RightShift, NoModifiersExplicit = false}
      },

  {InputAction.Advance,
      new InputActionBinder
      {Action = InputAction.Advance, RepeatRate = 0f, FireOncePerKeypress = true,
        PrimaryBinding = KeyCode.Return, SecondaryBinding = KeyCode.KeypadEnter,
        PrimaryModifierBinding = KeyCode.None, SecondaryModifierBinding = KeyCode.None, NoModifiersExplicit = false}
      }
	};

}
