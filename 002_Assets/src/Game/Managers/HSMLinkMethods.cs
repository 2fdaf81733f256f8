/*
 * Collects a state's hook methods by name through reflection and calls them as multicast
 * delegates. BindStateBehaviours walks a logic hierarchy and passes the slaves and the one
 * HSMStateBehaviour it finds to Add, which binds StateEnter, StateUpdate, StateRenderUpdate and
 * StateLoaded from both kinds. StateExit differs: on the behaviour it is a bool gate, and on
 * slaves it is a notification fired only when every gate allows exit. Only Clear removes bindings,
 * so binding twice into one instance runs each hook twice.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class HSMLinkMethods
{
	private Action stateEnter;
	private Action stateRenderUpdate;
	private Action stateUpdate;
	private Action stateExitNotification;
	private Action stateLoaded;
	
	/// <summary>
	/// Holds the gates built from StateExit methods that return bool; all of them must return true
	/// for the state to leave.
	/// </summary>
	private List<Func<bool>> stateExits = new List<Func<bool>>();

	public void Add(HSMStateBehaviour link)
	{
		BindStandardMethods(link);
		MethodInfo method = link.GetType().GetMethod("StateExit", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		if (method != null)
		{
			// With throwOnBindFailure false, a StateExit whose signature is not bool() yields null
			// instead of throwing, and the assert below reports it.
			Func<bool> func = Delegate.CreateDelegate(typeof(Func<bool>), link, method, false) as Func<bool>;
			if (func != null)
			{
				stateExits.Add(func);
			}
			else
			{
				DebugUtils.Assert("Exit found on a state behaviour ('{0}') that does not match the correct method signature!", new object[]
				{
					link.name
				});
			}
		}
		// Checked after every Add, so a second gating behaviour trips it.
		DebugUtils.Assert(stateExits.Count < 2, "More than one state can prevent this state from exiting! Badness may occur!");
	}

	public void Add(HSMStateSlave link)
	{
		BindStandardMethods(link);
		MethodInfo method = link.GetType().GetMethod("StateExit", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		if (method != null)
		{
			// A slave's StateExit must match Action to bind; otherwise CreateDelegate returns null
			// and Delegate.Combine leaves the chain unchanged.
			stateExitNotification = (Action)Delegate.Combine(stateExitNotification, Delegate.CreateDelegate(typeof(Action), link, method, false));
		}
	}

	private void BindStandardMethods(MonoBehaviour link)
	{
		MethodInfo method = link.GetType().GetMethod("StateEnter", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		MethodInfo method2 = link.GetType().GetMethod("StateRenderUpdate", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		MethodInfo method3 = link.GetType().GetMethod("StateUpdate", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		MethodInfo method4 = link.GetType().GetMethod("StateLoaded", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		if (method != null)
		{
			// Delegate.Combine with a null first argument returns the new delegate alone, so the
			// first bound hook starts each chain.
			stateEnter = (Action)Delegate.Combine(stateEnter, Delegate.CreateDelegate(typeof(Action), link, method, false));
		}
		if (method2 != null)
		{
			stateRenderUpdate = (Action)Delegate.Combine(stateRenderUpdate, Delegate.CreateDelegate(typeof(Action), link, method2, false));
		}
		if (method3 != null)
		{
			stateUpdate = (Action)Delegate.Combine(stateUpdate, Delegate.CreateDelegate(typeof(Action), link, method3, false));
		}
		if (method4 != null)
		{
			stateLoaded = (Action)Delegate.Combine(stateLoaded, Delegate.CreateDelegate(typeof(Action), link, method4, false));
		}
	}

	public void Clear()
	{
		stateEnter = null;
		stateRenderUpdate = null;
		stateUpdate = null;
		stateExits.Clear();
		stateExitNotification = null;
		stateLoaded = null;
	}

	public void CallStateEnter()
	{
		if (this.stateEnter != null)
		{
			this.stateEnter();
		}
	}

	public void CallStateRenderUpdate()
	{
		if (this.stateRenderUpdate != null)
		{
			this.stateRenderUpdate();
		}
	}

	public void CallStateUpdate()
	{
		if (this.stateUpdate != null)
		{
			this.stateUpdate();
		}
	}

	public bool CallStateExit()
	{
		// With no gates bound, exit is always allowed.
		bool canExit = true;
		foreach (Func<bool> current in this.stateExits)
		{
			// Every gate is called even after one refuses, because current() runs before the && is
			// evaluated; with gates returning false then true, both run and canExit ends false.
			bool stateCanExit = current();
			canExit = (stateCanExit && canExit);
		}
		if (canExit && this.stateExitNotification != null)
		{
			this.stateExitNotification();
		}
		return canExit;
	}

	public void CallStateLoaded()
	{
		if (this.stateLoaded != null)
		{
			this.stateLoaded();
		}
	}

	public static HSMStateBehaviour BindStateBehaviours(GameObject root, HSMLinkMethods methods, List<HSMStateBehaviour> attachedBehaviours, List<HSMStateSlave> attachedSlaves)
	{
		if (root != null)
		{
			if (attachedBehaviours != null)
			{
				// The output lists are emptied first so they reflect only this pass.
				attachedBehaviours.Clear();
			}
			if (attachedSlaves != null)
			{
				attachedSlaves.Clear();
			}
			HSMStateBehaviour retBehaviour = null;
			UnityHierarchyTraversal.DepthFirstPreRecurseNoDeeper(root.transform, delegate(Transform t)
			{
				// A transform with an HSMBlackBlox contributes nothing and returns true to the
				// traversal.
				HSMBlackBlox hSMBlackBlox = t.GetComponent<HSMBlackBlox>();
				if (hSMBlackBlox != null)
				{
					return true;
				}
				HSMStateBehaviour[] components = t.GetComponents<HSMStateBehaviour>();
				HSMStateSlave[] components2 = t.GetComponents<HSMStateSlave>();
				// Slaves on a transform are bound before its behaviour.
				if (components2 != null)
				{
					if (attachedSlaves != null)
					{
						attachedSlaves.AddRange(components2);
					}
					for (int i = 0; i < components2.Length; i++)
					{
						HSMStateSlave method = components2[i];
						HSMLinkMethods.AddToMethods(method, methods);
					}
				}
				if (components != null)
				{
					if (attachedBehaviours != null)
					{
						attachedBehaviours.AddRange(components);
					}
					// Passes only while at most one behaviour exists across the whole walk: one on
					// the first transform that holds any, and none afterwards.
					DebugUtils.FatalAssert((retBehaviour == null && components.Length <= 1) || (retBehaviour != null && components.Length == 0), "There should only ever be ONE state behaviour on a given state!");
					if (retBehaviour == null && components.Length > 0)
					{
						retBehaviour = components[0];
						HSMLinkMethods.AddToMethods(components[0], methods);
					}
				}
				return false;
			});
			return retBehaviour;
		}
		// A null root binds nothing and leaves the output lists untouched.
		return null;
	}

	public static HSMStateBehaviour BindStateBehaviours(GameObject sceneRoot, HSMLinkMethods methods)
	{
		return HSMLinkMethods.BindStateBehaviours(sceneRoot, methods, null, null);
	}

	private static void AddToMethods(HSMStateBehaviour o, HSMLinkMethods methods)
	{
		methods.Add(o);
	}

	private static void AddToMethods(HSMStateSlave o, HSMLinkMethods methods)
	{
		methods.Add(o);
	}
}
