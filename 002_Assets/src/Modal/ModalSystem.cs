/*
 * Keeps a prioritized stack of modal dialogs drawn by a dedicated UI camera, with a screen-sized
 * collider behind the front dialog to block input. Static calls wrap a dialog in a ModalInstance
 * and queue it on the single system object. The dialog comes from a GameObject, a PrefabResource
 * or an existing root. Each frame, Update advances every instance through a fixed five-step state
 * machine and drops those that reached Finished. When the set has changed, it re-sorts by priority
 * and then creation time, restacks depths, and turns the camera on only while at least one modal
 * remains.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ModalSystem : MonoBehaviour
{
	/// <summary>
	/// Invalid is what an instance reports before its first Update; RUNNING and GONE are only
	/// aliases of OnScreen and Finished.
	/// </summary>
	public enum ModalState
	{
		Invalid = 0,
		PreStart,
		TransitionOn,
		OnScreen,
		TransitionOff,
		Finished,
		RUNNING = OnScreen,
		GONE = Finished
	};
	
	public enum ModalPriority
	{
		Error,
		Spinner,
		Credits,
		UserDialog,
		Screen,
		// the names 001 uses, in the same order: the lower the value, the nearer the front
		URGENT = Error,
		Critical = Error,
		High = Spinner,
		Dialog = Credits,
		MessageBox = UserDialog,
		Priority3 = UserDialog,
		Priority4 = Screen,
		BELOW_LOADING_SCREEN = Screen
	};
	
	
	/// <summary>
	/// Per-system settings handed to every state change: the parent for created dialogs and the
	/// value Awake derives from the camera's culling mask, which is assigned straight to
	/// GameObject.layer, so it holds a layer index rather than a bitmask.
	/// </summary>
	public class Context
	{
		public Context(GameObject root, int layerMask)
		{
			CreatedModalsRoot = root;
			LayerMask = layerMask;
		}
		
		public GameObject CreatedModalsRoot { get; private set; }
		public int LayerMask { get; private set; }
	};
	
	
	#region Inspector Interface
	
	[SerializeField] private UICamera m_camera;
	
	#endregion
	
	
	#region Modal Instance Class
	
	/// <summary>
	/// Walks one dialog through PreStart, TransitionOn, OnScreen, TransitionOff and Finished in
	/// that order; each step decides through ReadyToExit when it may be left, and its Enter and
	/// Exit do the side effects.
	/// </summary>
	private class ModalInstance : IClientModalInstance, IScreenModalInstance
	{
		private abstract class ModalInstanceState
		{
			public ModalInstanceState(ModalInstance instance)
			{
				m_instance = instance;
			}
			
			public virtual void Enter(Context modalContext) {}
			public virtual void Exit(Context modalContext) {}
			
			public abstract ModalState State { get; }
			public abstract bool ReadyToExit { get; }
			
			
			protected ModalInstance m_instance;
		};
		
		
		/// <summary>
		/// Always ready, so the first Update leaves it at once; its Exit builds and binds the
		/// dialog, and scripts receiving BindModalInstance get the instance before TransitionOn is
		/// entered, early enough to set the transition interfaces.
		/// </summary>
		private class PreStartState : ModalInstanceState
		{
			public PreStartState(ModalInstance instance) : base(instance) {}
			
			public override ModalState State { get { return ModalState.PreStart; } }
			public override bool ReadyToExit { get { return true; } }
			
			public override void Exit(Context modalContext)
			{
				// Create from base and add to hierarchy
				if (m_instance.GetModalShouldInstantiate() && m_instance.m_dialogRoot == null)
				{
					m_instance.m_dialogRoot = new GameObject();
					m_instance.m_dialogRoot.transform.parent = modalContext.CreatedModalsRoot.transform;
					
					// A GameObject base takes precedence over the PrefabResource; the wrapper is
					// named after the clone, e.g. a clone called Popup(Clone) gives "ModalRoot
					// (Popup(Clone))".
					GameObject instanceRoot = m_instance.m_instantiateBase != null ? UnityEngine.Object.Instantiate(m_instance.m_instantiateBase) as GameObject : m_instance.m_instantiatePrefabResource.Instantiate(false);
					instanceRoot.transform.parent = m_instance.m_dialogRoot.transform;
					m_instance.m_dialogRoot.name = "ModalRoot (" + instanceRoot.name + ")";
				}
				
				// Only the root's layer is saved, and FinishedState writes this one value back to
				// every descendant; the whole tree is then moved onto the modal camera's layer.
				m_instance.m_originalLayerMask = m_instance.m_dialogRoot.layer;
				UnityHierarchyTraversal.DepthFirstAllEntities(m_instance.m_dialogRoot.transform,
					(Transform t) =>
					{
						t.gameObject.layer = modalContext.LayerMask;
					});
				
				// Grab the UI Root from the new dialog
				m_instance.m_uiRoot = m_instance.m_dialogRoot.GetComponentInChildren<UIRoot>();
				
				// Notify all scripts of the dialog
				m_instance.m_dialogRoot.BroadcastMessage(c_bindModalDataMethodName, m_instance, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		
		/// <summary>
		/// Serves both transitions; a missing interface counts as done, so a modal without one
		/// passes through this step within the same Update.
		/// </summary>
		private class TransitionState : ModalInstanceState
		{
			public TransitionState(ModalInstance instance, bool transitionOn) : base(instance)
			{
				m_transitionOn = transitionOn;
			}
			
			public override ModalState State { get { return m_transitionOn ? ModalState.TransitionOn : ModalState.TransitionOff; } }
			public override bool ReadyToExit { get { return GetTransitionFromInstance() == null || GetTransitionFromInstance().IsDone(); } }
			
			public override void Enter(Context modalContext)
			{
				if (GetTransitionFromInstance() != null)
				{
					GetTransitionFromInstance().BeginTransition();
				}
			}
			
			
			/// <summary>
			/// Looked up on each call rather than cached, so whichever interface is set at that
			/// moment is the one used.
			/// </summary>
			ITransitionInterface GetTransitionFromInstance()
			{
				return m_transitionOn ? m_instance.TransitionOnInterface : m_instance.TransitionOffInterface;
			}
			
			bool m_transitionOn;
		}
		
		
		/// <summary>
		/// Waits until Dismiss sets m_dismissRequested; the move to TransitionOff happens at the
		/// next Update, not inside Dismiss.
		/// </summary>
		private class OnScreenState : ModalInstanceState
		{
			public OnScreenState(ModalInstance instance) : base(instance) {}
			
			public override ModalState State { get { return ModalState.OnScreen; } }
			public override bool ReadyToExit { get { return m_instance.m_dismissRequested; } }
		}
		
		
		/// <summary>
		/// Never ready to exit, so the Update loop stops here, and ModalSystem.Update removes the
		/// instance in the same frame it arrives.
		/// </summary>
		private class FinishedState : ModalInstanceState
		{
			public FinishedState(ModalInstance instance) : base(instance) {}
			
			public override ModalState State { get { return ModalState.Finished; } }
			public override bool ReadyToExit { get { return false; } }
			
			public override void Enter(Context modalContext)
			{
				// Instantiated dialogs are destroyed and the reference cleared; an existing root
				// is kept and only has its layers restored.
				if (m_instance.GetModalShouldInstantiate())
				{
					UnityEngine.Object.Destroy(m_instance.m_dialogRoot);
					m_instance.m_dialogRoot = null;
				}
				else if (m_instance.m_dialogRoot != null)
				{
					UnityHierarchyTraversal.DepthFirstAllEntities(m_instance.m_dialogRoot.transform,
						(Transform t) =>
						{
							t.gameObject.layer = m_instance.m_originalLayerMask;
						});
				}
				
				// Only the instantiating factories set this callback, so existing-root modals get
				// no dismiss notification.
				if (m_instance.m_onDismissDelegate != null)
				{
					m_instance.m_onDismissDelegate((IClientModalInstance)m_instance);
				}
			}
		}
		
		
		/// <summary>
		/// The list order here is the life-cycle order, since Update walks it with an enumerator;
		/// TimeCreated in UTC ticks breaks priority ties when sorting.
		/// </summary>
		ModalInstance()
		{
			m_states.Add(new PreStartState(this));
			m_states.Add(new TransitionState(this, true));
			m_states.Add(new OnScreenState(this));
			m_states.Add(new TransitionState(this, false));
			m_states.Add(new FinishedState(this));

            TimeCreated = DateTime.UtcNow.Ticks;
		}
		
		
		public ModalState State
		{
			get
            {
                // Invalid until the first Update creates the enumerator.
                return m_currentState != null ? m_currentState.Current.State : ModalState.Invalid;
            }
		}
		
		public UIRoot UIRoot
		{
			get
            {
                return m_uiRoot;
            }
		}
		
		public GameObject DialogRoot
		{
			get
            {
                return m_dialogRoot;
            }
		}
		
		public object ProvidedShowData { get; private set; }
		public object ProvidedDismissData { get; private set; }
		
		/// <summary>
		/// Written from outside but read only by TransitionState when its step runs, so setting
		/// them during the BindModalInstance broadcast still takes effect.
		/// </summary>
		public ITransitionInterface TransitionOnInterface { private get; set; }
		public ITransitionInterface TransitionOffInterface { private get; set; }
		
        public ModalPriority Priority { get; private set; }
        public long TimeCreated { get; private set; }

		
		/// <summary>
		/// dialogRoot must be non-null, because PreStart reads its layer without creating anything.
		/// </summary>
		public static ModalInstance CreateModalFromExistingRoot(GameObject dialogRoot, ModalPriority priority, object showData)
		{
			return new ModalInstance { m_dialogRoot = dialogRoot, Priority = priority, ProvidedShowData = showData };
		}
		
		public static ModalInstance CreateModalFromInstantiateBase(GameObject instantiateBase, ModalPriority priority, object showData, Action<IClientModalInstance> dismissDelegate)
		{
			return new ModalInstance { m_instantiateBase = instantiateBase, Priority = priority, ProvidedShowData = showData, m_onDismissDelegate = dismissDelegate };
		}
		
		public static ModalInstance CreateModalFromInstantiateBase(PrefabResource instantiateBase, ModalPriority priority, object showData, Action<IClientModalInstance> dismissDelegate)
		{
			return new ModalInstance { m_instantiatePrefabResource = instantiateBase, Priority = priority, ProvidedShowData = showData, m_onDismissDelegate = dismissDelegate };
		}
		
		/// <summary>
		/// Runs as many steps as are ready in one call: with no transitions, a fresh modal goes
		/// PreStart, TransitionOn, OnScreen in one Update, and after Dismiss it goes TransitionOff,
		/// Finished in the next.
		/// </summary>
		public void Update(Context context)
		{
			// Advance the state if we can
			if (m_currentState == null)
			{
				m_currentState = m_states.GetEnumerator();
				m_currentState.MoveNext();
				
				m_currentState.Current.Enter(context);
			}
			
			while (m_currentState.Current.ReadyToExit)
			{
				m_currentState.Current.Exit(context);
				
				if (m_currentState.MoveNext())
				{
					m_currentState.Current.Enter(context);
				}
				else
				{
					DebugUtils.FatalAssert("Have you modified the standard modal instance state machine? Once it reaches finished it should never exit!");
				}
			}
		}
		
		/// <summary>
		/// Only flags the request and stores the data; called before the modal is on screen, the
		/// flag persists, so the modal leaves as soon as it reaches OnScreen.
		/// </summary>
		public void Dismiss(object dismissData)
		{
			m_dismissRequested = true;
			ProvidedDismissData = dismissData;
		}
		
		
		bool GetModalShouldInstantiate()
		{
			return m_instantiateBase != null || m_instantiatePrefabResource != null;
		}
		
		
		GameObject m_instantiateBase;
        PrefabResource m_instantiatePrefabResource;
		GameObject m_dialogRoot;
		UIRoot m_uiRoot;
		int m_originalLayerMask;
		
		bool m_dismissRequested;
		Action<IClientModalInstance> m_onDismissDelegate;
		
		/// <summary>
		/// Null until the first Update; after that it points at the current step in m_states.
		/// </summary>
		IEnumerator<ModalInstanceState> m_currentState;
		List<ModalInstanceState> m_states = new List<ModalInstanceState>(5);
		
		const string c_bindModalDataMethodName = "BindModalInstance";
	};
	
	#endregion
	
	#region Instance API

	/// <summary>
	/// Uses s_instance without a check, so a ModalSystem must have run Awake; the dialog itself is
	/// built on the system's next Update, not here.
	/// </summary>
	public static IClientModalInstance ShowModalDialog(GameObject instantiateBase, ModalPriority priority, object showData = null, Action<IClientModalInstance> dismissDelegate = null)
	{
		ModalInstance newInstance = ModalInstance.CreateModalFromInstantiateBase(instantiateBase, priority, showData, dismissDelegate);
		s_instance.AddModalInstance(newInstance);
		return newInstance;
	}

    public static IClientModalInstance ShowModalDialog(PrefabResource instantiateBase, ModalPriority priority, object showData = null, Action<IClientModalInstance> dismissDelegate = null)
    {
        ModalInstance newInstance = ModalInstance.CreateModalFromInstantiateBase(instantiateBase, priority, showData, dismissDelegate);
        s_instance.AddModalInstance(newInstance);
        return newInstance;
    }

	/// <summary>
	/// Keeps the given object instead of cloning one, so on Finished it is only returned to its
	/// original layer.
	/// </summary>
	public static IClientModalInstance MakeScreenModal(GameObject dialogRoot, ModalPriority priority, object showData)
	{
		ModalInstance newInstance = ModalInstance.CreateModalFromExistingRoot(dialogRoot, priority, showData);
		s_instance.AddModalInstance(newInstance);
		return newInstance;
	}

	/// <summary>
	/// Takes effect on the next Update; an instance that is not in the list is ignored.
	/// </summary>
	public static void DismissModal(IClientModalInstance modalInstance)
	{
		s_instance.DismissModalInstance(modalInstance);
	}

	#endregion

	void Awake()
	{
		// Find the layer mask, should just be one bit set.
		// The loop is to support multiple layers if we ever need it
		int layerMask = 0;
		// Counts right shifts until the mask empties, giving highest set bit plus one: a culling
		// mask of 256 (bit 8) shifts nine times, and the minus one yields layer 8. The uint cast
		// keeps the shift from sign-extending when bit 31 is set, and a mask of zero leaves -1.
		for (int mask = m_camera.camera.cullingMask; mask != 0; mask = (int)((uint)mask >> 1))
		{
			++layerMask;
		}
		// Should end up with the bit position of whatever layer was provided reported as the value
		m_context = new Context(gameObject, layerMask - 1);
		
		// Disable the camera by default
		m_camera.gameObject.SetActive(false);
		
		// Create our input blocker. Also by making it UI, we can drag things out
		// and guarantee that we redirect events (since the init order of UIDragObjects and UIInput are
		// undefined, which is a problem elsewhere in the back-ported workaround).
		m_inputBlocker = new GameObject("InputBlocker", typeof(UIRoot), typeof(Rigidbody));
		// Kinematic, so physics never moves the blocker while its collider still catches input.
		m_inputBlocker.rigidbody.isKinematic = true;
		// Force a big input area
		m_inputBlocker.AddComponent<BoxCollider>().size = new Vector3(5000.0f, 5000.0f, 0.0f);
		m_inputBlocker.transform.parent = transform;
		// Put on the same layer as the dialogs.
		m_inputBlocker.layer = m_context.LayerMask;
		
		// Grab off of the blocker for easy access in the future
		m_inputBlockDepth = m_inputBlocker.transform.position.z;
		
		// The static API routes everything through s_instance, so exactly one system is expected.
		DebugUtils.FatalAssert(s_instance == null, "More than one Modal System created. This is a singleton.");
		s_instance = this;
	}
	
	
	void Update()
	{
		// Go through the modals and advance them based on their state
		for (int i = 0; i < m_modalInstances.Count; ++i)
		{
			// Every instance advances before the sort, so a modal added since the last frame
			// already has its DialogRoot from PreStart when SetModalDepth reads it.
			m_modalInstances[i].Update(m_context);
		}
		
		// Remove finished modals and note that we should redraw if we removed
		// a modal
		int numRemoved = m_modalInstances.RemoveAll(m_removePredicate);
		m_modalsDirty |= numRemoved > 0;
		
		if (m_modalsDirty)
		{
			// Sort by priority and position in the list
			if (m_modalInstances.Count > 0)
			{
				// Lower priority value first, then older first; equal ticks compare as equal, and
				// List.Sort does not keep their order.
				m_modalInstances.Sort(m_sortPredicate);
				// The front modal sits one unit to one side of the blocker and the rest step away
				// on the other: with a blocker z of 0, sorted modals get -1, 1, 2, 3.
				SetModalDepth(m_modalInstances[0], m_inputBlockDepth + c_depthIncDifference);
				for (int i = 1; i < m_modalInstances.Count; ++i)
				{
					// We want to layer the modals back to front, so we have the input blocker
					// at the back where we want it to stop input
					SetModalDepth(m_modalInstances[i], m_inputBlockDepth - (i * c_depthIncDifference));
				}
			}
			
			// Reached only when the set changed, i.e. after an add or a removal.
			m_camera.gameObject.SetActive(m_modalInstances.Count > 0);
		}
		
		m_modalsDirty = false;
	}
	
	
	void AddModalInstance(ModalInstance newInstance)
	{
		m_modalInstances.Add(newInstance);
		m_modalsDirty = true;
	}
	
	void SetModalDepth(ModalInstance modal, float zValue)
	{
		Vector3 position = modal.DialogRoot.transform.position;
		position.z = zValue;
        modal.DialogRoot.transform.position = position;
	}

	/// <summary>
	/// Compares references, so only the exact instance handed out is dismissed, with null dismiss
	/// data.
	/// </summary>
	private void DismissModalInstance(IClientModalInstance instance)
	{
		for(int i = 0; i < m_modalInstances.Count; i++)
		{
			if((object)m_modalInstances[i] == (object)instance)
			{
				m_modalInstances[i].Dismiss(null);
			}
		}
	}
	
	/// <summary>
	/// Matches by root object rather than by instance, dismissing every modal on that root.
	/// </summary>
	void ClearModalStatus(GameObject dialogRoot)
	{
		for (int i = 0; i < m_modalInstances.Count; ++i)
		{
			if (m_modalInstances[i].DialogRoot == dialogRoot)
			{
				m_modalInstances[i].Dismiss(null);
			}
		}
	}
	
	Context m_context;
	bool m_modalsDirty;
	float m_inputBlockDepth;
	static ModalSystem s_instance;
	
	GameObject m_inputBlocker;
	
	List<ModalInstance> m_modalInstances = new List<ModalInstance>();
	
	const float c_depthIncDifference = -1.0f;
	Comparison<ModalInstance> m_sortPredicate = (ModalInstance modal1, ModalInstance modal2) =>
		{
			// First sort on priority
			int comparison = modal1.Priority.CompareTo(modal2.Priority);
			if (comparison != 0) return comparison;
			
			// Then sort on time created
			return modal1.TimeCreated.CompareTo(modal2.TimeCreated);
		};
	
	/// <summary>
	/// Finished is the one state never left, so it marks instances ready to drop.
	/// </summary>
	Predicate<ModalInstance> m_removePredicate = (ModalInstance modal) => { return modal.State == ModalState.Finished; };
};
