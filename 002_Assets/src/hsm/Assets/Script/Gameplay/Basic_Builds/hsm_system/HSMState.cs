/*
 * Implements one node of a hierarchical state machine as a MonoBehaviour. In the editor it builds
 * child reference objects and bound links from an XML definition. At runtime it is prepared in
 * three setup calls: non-tree data, then sibling exit links, then child entry links. Entering
 * records the entry point and moves an inner load state towards Active; reaching Active runs the
 * loadable's enter callback and enters the children linked from that entry point. Children request
 * exits by setting a pending exit point, and the parent's UpdateTransitions exits them and follows
 * their exit links. Update, render and exit calls pass down to active children in UpdatePriority
 * order.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using HSMEditor;
		
public class HSMState : MonoBehaviour, IPointCollection, IPointPositionHolder
{
	/// <summary>
	/// Chooses which loadable class SetupNonTreeDependantData wraps a scene reference in; it is
	/// used only when no logic reference is set.
	/// </summary>
	public enum SceneLoadBehaviour
	{
		Default,
		Clone,
		Share
	}

	#region Inner Types
	/// <summary>
	/// Holds the entry point of the current activation. The field holding it is null while the
	/// state is not entered, which is what makes EntryPoint return null.
	/// </summary>
	private class EntryContext
	{
		public int EntryPoint {get; set;}
	}

	/// <summary>
	/// XML form of a state, produced by DeserializeFromString. Its scalar values are copied into
	/// the component's own fields, but its EntryLinks list stays in use through the component's
	/// EntryLinks property.
	/// </summary>
	[Serializable]
	[XmlType(TypeName = "HSMState")]
	public class Definition
	{
		public Definition()
		{
			LoadStatesOnEnter = false;
			SceneLink = null;
			SceneLoadMethodType = SceneLoadBehaviour.Default;
			LogicLink = null;
		}

		[XmlAttribute]
		public string Name { get; set; }
		[XmlAttribute]
		public string GUIDString { get; set; }
		[XmlAttribute]
		public bool LoadStatesOnEnter { get; set; }
		[XmlAttribute]
		public int EntryCount { get; set; }
		[XmlAttribute]
		public int ExitCount { get; set; }

		/// <summary>
		/// These lists may be absent from the XML; DeserializeFromString then substitutes lists of
		/// empty strings sized to the point counts.
		/// </summary>
		public List<string> EntryAliases { get ; set; }
		public List<string> ExitAliases { get ; set; }

        [SerializeField, HideInInspector]
        private List<HSMLink> m_onEntryLinks = new List<HSMLink>();
		public List<HSMLink> EntryLinks { get { return m_onEntryLinks; } }

		/// <summary>
		/// Each entry becomes a child GameObject carrying an HSMStateRef during deserialization.
		/// </summary>
		private List<HSMStateRef.Definition> m_childDefinitions = new List<HSMStateRef.Definition>();
		public List<HSMStateRef.Definition> ChildDefinitions { get { return m_childDefinitions; } }

		public string SceneLink { get; set; }
		public string LogicLink { get; set; }
		public SceneLoadBehaviour SceneLoadMethodType { get; set; }
	}
	#endregion

	#region HSM Setup

	[SerializeField]
	private Definition m_definition;
	/// <summary>
	/// Links name their target by this string in DestinationEntity, so replacing it requires
	/// rewriting those links, as RegenerateGUID does.
	/// </summary>
	[SerializeField, HideInInspector]
	private string m_guidString = Guid.NewGuid().ToString();
	[SerializeField, HideInInspector]
	private List<string> m_entryAliases = new List<string>();
	[SerializeField, HideInInspector]
	private List<string> m_exitAliases = new List<string>();
	/// <summary>
	/// Filled by BuildPointLookup from non-empty aliases only; maps an alias to its point index for
	/// RequestExit(string).
	/// </summary>
	private Dictionary<string, int> m_entryNameLookup = new Dictionary<string, int>();
	private Dictionary<string, int> m_exitNameLookup = new Dictionary<string, int>();

	/// <summary>
	/// Builds one connection point per entry index, labelled "Entry n" when the alias at that index
	/// is empty. EntryAliases must hold at least EntryCount items, which ResizeWithEmpty guarantees
	/// after deserialization.
	/// </summary>
	List<HSMEditor.ConnectionPoint> IPointCollection.EntryPoints 
	{ 
		get 
		{
			List<HSMEditor.ConnectionPoint> points = new List<HSMEditor.ConnectionPoint>();
			for(int i = 0; i < EntryCount; i++)
			{
				string pointName = string.IsNullOrEmpty(EntryAliases[i]) ? string.Format("Entry {0}", i) : EntryAliases[i];
				points.Add(new ConnectionPoint(true, pointName, i, this));
			}
			return points; 
		} 
	}

	List<HSMEditor.ConnectionPoint> IPointCollection.ExitPoints { 
		get 
		{
			List<HSMEditor.ConnectionPoint> points = new List<HSMEditor.ConnectionPoint>();
			for(int i = 0; i < ExitCount; i++)
			{
				string pointName = string.IsNullOrEmpty(ExitAliases[i]) ? string.Format("Exit {0}", i) : ExitAliases[i];
				points.Add(new ConnectionPoint(false, pointName, i, this));
			}
			return points; 
		}
	}
	#endregion

	#region State Transitioning

    /// <summary>
    /// m_pendingExit is set by RequestExit and consumed by the parent's DoExitLogic, which moves it
    /// into m_lastExitPoint.
    /// </summary>
    private int? m_pendingExit;
    private int? m_lastExitPoint;

	public bool TransitionPending
    {
        get { return m_pendingExit != null; }
    }

    public int? PendingExitPoint
    {
        get { return m_pendingExit; }
        set { m_pendingExit = value; }
    }

	public int? EntryPoint
	{
		get { return m_entryContext != null ? m_entryContext.EntryPoint : (int?)null; }
	}

	public HSMStateRef[] GetHSMStateRefs
	{
		get { return GetComponentsInChildren<HSMStateRef>(); }
	}

	public int? LastExitPoint
	{
		get { return m_lastExitPoint; }
	}

	/// <summary>
	/// A static predicate passed to List.Exists in UpdateTransitions.
	/// </summary>
	private static Predicate<HSMState> s_isTransitionPending = (sr) => {return sr.TransitionPending;};
	
    public List<HSMDataPair> StaticState { get; private set; }

	public List<HSMLink> EntryLinks { get { return m_definition.EntryLinks; } }
	public string GUIDString { get { return m_guidString; } }
	public int EntryCount { get { return m_entryCount; } set { m_entryCount = value; } }
	public int ExitCount { get { return m_exitCount; } set { m_exitCount = value; } }
	public int UpdatePriority { get; private set; }

    /// <summary>
    /// Keyed by point index. GeneratePointDictionary creates an empty list for every valid index
    /// before any links are added, and each list is sorted by DestinationPriority.
    /// </summary>
    private Dictionary<int, List<HSMRuntimeLink>> m_runtimeEntryLinks = new Dictionary<int, List<HSMRuntimeLink>>();
    private Dictionary<int, List<HSMRuntimeLink>> m_runtimeExitLinks = new Dictionary<int, List<HSMRuntimeLink>>();
    /// <summary>
    /// Child states collected by SetupChildTreeDependantData and sorted by ascending
    /// UpdatePriority, which fixes the order of their update, render and exit calls.
    /// </summary>
    private List<HSMState> m_innerStates = new List<HSMState>();
	public List<string> EntryAliases { get { return m_entryAliases; } }
	public List<string> ExitAliases { get { return m_exitAliases; } }

	public SceneBundleProxy SceneReference { get { return m_sceneReference; } }
    public GameObject LogicReference { get { return m_logicReference; } }

	/// <summary>
	/// Both properties read m_loadable, which is assigned only in SetupNonTreeDependantData.
	/// </summary>
	public GameObject InstantiatedLogicRoot { get { return m_loadable.InstantiatedLogicRoot; } }
	public HSMStateBehaviour LoadedBehaviour { get { return m_loadable.LoadedBehaviour; } }

	public HSMState ParentState {get; set;}

	[SerializeField]
	private SceneBundleProxy m_sceneReference = null;
	[SerializeField]
	private GameObject m_logicReference = null;
	[SerializeField]
	private bool m_loadStatesOnEnter = false;

	[SerializeField]
	private SceneLoadBehaviour m_sceneLoadBehaviour;

	[SerializeField]
	[HideInInspector]
	private int m_entryCount = 0;

    [SerializeField]
    [HideInInspector]
    private int m_exitCount = 0;

	private HSMLoadableBase m_loadable = null;

	private EntryContext m_entryContext = null;

	private HSMContext m_hsmContext;

	/// <summary>
	/// Own-load path: Inactive, then Loading (optionally preceded by WaitingForChildrenToLoad),
	/// then Active. A state loaded by its parent waits in Loaded and moves to Active when it is
	/// entered.
	/// </summary>
	private enum InnerState
	{
		Inactive,
		WaitingForChildrenToLoad,
		Loading,
		Loaded,
		Active			
	}

	private InnerState m_innerState = InnerState.Inactive;
	/// <summary>
	/// True while the parent has preloaded this state through TriggerExternalLoad; exiting then
	/// releases the content instead of unloading it.
	/// </summary>
	private bool m_loadedExternally = false;

	/// <summary>
	/// Parses the XML, renames the GameObject and creates child refs. It resolves scene and logic
	/// prefabs from Resources under the context's paths, copies counts and aliases, and binds links
	/// to GameObjects without range checks.
	/// </summary>
	public void DeserializeFromString(string serializedState, HSMContext context)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(HSMState.Definition));
		Byte[] bufferArray = Encoding.UTF8.GetBytes(serializedState);
		MemoryStream  memoryStream = new MemoryStream (bufferArray);
		StreamReader reader = new StreamReader(memoryStream, Encoding.UTF8);

		XmlReaderSettings settings = new XmlReaderSettings();
		// DTD processing is refused and no resolver is set, so the parser does not fetch external
		// entities.
		settings.ProhibitDtd = true;
		settings.XmlResolver = null;
		XmlReader xmlReader = XmlReader.Create(reader, settings);

		object deserializedObject = serializer.Deserialize(xmlReader);
		xmlReader.Close();
		reader.Close();
		memoryStream.Close();
		
		// The component is modified only when the result is a Definition.
		if (deserializedObject is HSMState.Definition)
		{
			List<HSMStateRef> refList = new List<HSMStateRef>();
			m_definition = deserializedObject as HSMState.Definition;
			name = m_definition.Name;
			m_guidString = m_definition.GUIDString;

			foreach(HSMStateRef.Definition definition in m_definition.ChildDefinitions)
			{
				GameObject childObject = new GameObject("No Name Yet");
				childObject.transform.parent = transform;
				HSMStateRef childRef = childObject.AddComponent<HSMStateRef>();
				childRef.SetupFromDefinition(definition);
				refList.Add(childRef);
			}

			// The load behaviour is copied only when a scene link exists; otherwise the serialized
			// value is kept.
			if (!string.IsNullOrEmpty(m_definition.SceneLink))
			{
				m_sceneReference = GetSceneReference(m_definition.SceneLink, context);
				m_sceneLoadBehaviour = m_definition.SceneLoadMethodType;
			}

			if (!string.IsNullOrEmpty(m_definition.LogicLink))
			{
				m_logicReference = GetLogicReference(m_definition.LogicLink, context);
			}

			m_loadStatesOnEnter = m_definition.LoadStatesOnEnter;
			m_entryCount = m_definition.EntryCount;
			m_exitCount = m_definition.ExitCount;
			// Example with EntryCount 3: missing aliases give ["","",""]; ["A"] is padded to
			// ["A","",""]; five aliases are cut to the first three.
			m_entryAliases = m_definition.EntryAliases ?? GetEmptyStringList(EntryCount);
			m_exitAliases = m_definition.ExitAliases ?? GetEmptyStringList(ExitCount);

			ResizeWithEmpty(m_entryAliases, EntryCount);
			ResizeWithEmpty(m_exitAliases, ExitCount);

			// Entry links can only target children (no state block is passed), while child exit
			// links may also target this state itself.
			ValidateTransitionsAndBindObjects(m_definition.EntryLinks, null, refList, null, false);
			foreach(HSMStateRef child in refList)
			{
				ValidateTransitionsAndBindObjects(child.ExitLinks, this, refList, child, false);
			}
		}
	}

	/// <summary>
	/// Returns a new list of count empty strings; a count of zero or less gives an empty list.
	/// </summary>
	private List<string> GetEmptyStringList(int count)
	{
		List<string> stringList = new List<string>();
		for(int i = 0; i < count; i++)
		{
			stringList.Add(string.Empty);
		}
		return stringList;
	}

	/// <summary>
	/// Works in place, trimming extras and then padding with empty strings so the list length ends
	/// up equal to count.
	/// </summary>
	private void ResizeWithEmpty(List<string> strings, int count)
	{
		if(count < strings.Count)
		{
			strings.RemoveRange(count, strings.Count - count);
		}

		for(int i = strings.Count; i < count; i++)
		{
			strings.Add(string.Empty);
		}
	}

    private SceneBundleProxy GetSceneReference(string sceneLink, HSMContext context)
    {
		SceneBundleProxy retVal = null;
		// Loads from m_scenePath plus "/" plus the link. A missing asset or a missing
		// SceneBundleProxy yields null with a non-fatal assert, whereas a missing logic prefab
		// below triggers a fatal assert.
		GameObject scene = Resources.Load(context.m_scenePath + "/" + sceneLink) as GameObject;
		if(scene != null)
		{
			retVal = scene.GetComponent<SceneBundleProxy>();
		}
		DebugUtils.Assert(retVal != null, "Scene reference is missing: {0}", sceneLink);
		return retVal;
    }
    
	private GameObject GetLogicReference(string logicLink, HSMContext context)
    {
        GameObject retVal = Resources.Load(context.m_logicPath + "/" + logicLink) as GameObject;
        DebugUtils.FatalAssert(retVal != null, "Cannot Load Logic Node: {0}", logicLink);
        return retVal;
    }

	/// <summary>
	/// Checks the entry links first, then every child's exit links. It keeps checking after a
	/// failure so each invalid child is reported, and returns false if any check failed.
	/// </summary>
	public bool VerifyTransitionsSafe()
	{
		HSMStateRef[] refs = GetComponentsInChildren<HSMStateRef>();
		List<HSMStateRef> refList = new List<HSMStateRef>(refs);
		bool retVal = ValidateTransitionsAndBindObjects(m_definition.EntryLinks, null, refList, null, true);
		DebugUtils.Assert(retVal, "Entry transitions on stateblock {0} are invalid!", name);
		foreach(HSMStateRef child in refList)
		{
			if(!ValidateTransitionsAndBindObjects(child.ExitLinks, this, refList, child, true))
			{
				retVal = false;
				DebugUtils.Assert("Exit transitions on child {0} are invalid!", child.name);
			}
		}
		return retVal;
	}

	/// <summary>
	/// For each link, sets InspectableEntity to the GameObject whose GUID equals DestinationEntity:
	/// hsmStateBlock if given and matching, otherwise the first matching child. Without safetyCheck
	/// the result is always true. With it, an unmatched destination or a failed range check makes
	/// the result false. Once the result is false, the &amp;&amp; short-circuit skips further
	/// VerifyTransitionSafe calls but binding still continues.
	/// </summary>
	private bool ValidateTransitionsAndBindObjects(List<HSMLink> transitions, HSMState hsmStateBlock, List<HSMStateRef> children, HSMStateRef forbiddenChild, bool safetyCheck)
	{
		// NOTE: Setting this to true ensures that the truth-check of an empty list isn't false.
		bool retVal = true;
		foreach(HSMLink transition in transitions)
		{
			if(hsmStateBlock && hsmStateBlock.GUIDString == transition.DestinationEntity)
			{
				transition.InspectableEntity = hsmStateBlock.gameObject;
				if(safetyCheck)
				{
					retVal = retVal && VerifyTransitionSafe(transition, forbiddenChild, null);
				}
			}
			else
			{
				bool found = false;
				foreach(HSMStateRef reference in children)
				{
					if(reference.GUIDString == transition.DestinationEntity)
					{
						transition.InspectableEntity = reference.gameObject;
						found = true;
						if(safetyCheck)
						{
							retVal = retVal && VerifyTransitionSafe(transition, forbiddenChild, reference);
						}
						break;
					}
				}

				if(safetyCheck)
				{
					retVal = retVal && found;
				}
			}
		}

		return retVal;
	}
	
	/// <summary>
	/// A null source means the link starts at one of this state's entries; a null destination means
	/// it ends at one of this state's exits. Example: an entry link from entry 1 to point 2 of a
	/// child whose EntryCount is 2 fails, because 2 &lt; 2 is false.
	/// </summary>
	private bool VerifyTransitionSafe(HSMLink transition, HSMStateRef sourceChild, HSMStateRef destinationChild)
	{
		bool retVal = true;

		// Replaces the initial true, so a link running directly from this state's entry to its own
		// exit is rejected.
		retVal = sourceChild != null || destinationChild != null;
		if(sourceChild == null)
		{
			retVal = retVal && transition.SourceLinkPoint < EntryCount;
		}
		else if(sourceChild.ReferencedEntity != null)
		{
			retVal = retVal && transition.SourceLinkPoint < sourceChild.ReferencedEntity.ExitCount;
		}
		else
		{
			retVal = false;
		}

		if(destinationChild == null)
		{
			retVal = retVal && transition.DestinationLinkPoint < ExitCount;
		}
		else if(destinationChild.ReferencedEntity != null)
		{
			retVal = retVal && transition.DestinationLinkPoint < destinationChild.ReferencedEntity.EntryCount;
		}
		else
		{
			retVal = false;
		}

		return retVal;
	}

	/// <summary>
	/// First runtime setup phase. It removes the template HSMStateRef children, stores the context
	/// and picks the loadable. It also creates the empty per-point link lists, which the sibling
	/// and child phases index into, so it has to run before them.
	/// </summary>
	public void SetupNonTreeDependantData(HSMState parent, List<HSMDataPair> staticState, int updatePriority, HSMContext hsmContext)
	{
		HSMStateRef[] children = GetComponentsInChildren<HSMStateRef>();
		foreach(HSMStateRef refState in children)
		{
			GameObject.Destroy(refState.gameObject);
		}

		StaticState = staticState;

		UpdatePriority = updatePriority;

		ParentState = parent;

		m_hsmContext = hsmContext;

		CreateSceneProxyRootIfNecessary();

		// The empty loadable is the fallback; a logic reference takes precedence over a scene
		// reference.
		m_loadable = new HSMLoadableEmpty(this);

		if(m_logicReference != null)
		{
			m_loadable = new HSMLoadableLogic(this, m_logicReference);
		}
		
		else if(m_sceneReference != null)
		{
			switch(m_sceneLoadBehaviour)
			{
				case SceneLoadBehaviour.Default:
				{
					m_loadable = new HSMLoadableSceneSingle(this, m_sceneReference);
					break;
				}
				case SceneLoadBehaviour.Clone:
				{
					m_loadable = new HSMLoadableSceneClone(this, m_sceneReference);
					break;
				}
				case SceneLoadBehaviour.Share:
				{
					m_loadable = new HSMLoadableSceneShared(this, m_sceneReference);
					break;
				}
			}
		}
		
		GeneratePointDictionary(m_runtimeEntryLinks, EntryCount);
		GeneratePointDictionary(m_runtimeExitLinks, ExitCount);
		BuildPointLookup();
	}

	/// <summary>
	/// Turns the template's exit links into runtime links. The parent is matched by GUID first,
	/// then a sibling from the map; an unresolved destination is fatal. ParentState must already be
	/// set, and a null templateRef leaves all exit lists empty.
	/// </summary>
	public void SetupSiblingTreeDependantData(HSMStateRef templateRef, Dictionary<string, HSMLoader.HSMRefPair> templateRefToStateMap)
	{
		if(templateRef != null)
		{
			foreach(HSMLink exitLink in templateRef.ExitLinks)
			{
				HSMRuntimeLink link = null;
				if(ParentState.GUIDString == exitLink.DestinationEntity)
				{
					link = new HSMRuntimeLink(exitLink.SourceLinkPoint, exitLink.DestinationLinkPoint, ParentState);
				}

				HSMLoader.HSMRefPair sibling;
				if(link == null && templateRefToStateMap.TryGetValue(exitLink.DestinationEntity, out sibling))
				{
					link = new HSMRuntimeLink(exitLink.SourceLinkPoint, exitLink.DestinationLinkPoint, sibling.m_state);
				}
				DebugUtils.FatalAssert(link != null, "Destination entity for exit link does not exist. Data has been corrupted!");
				m_runtimeExitLinks[exitLink.SourceLinkPoint].Add(link);
			}

			// Sorted by ascending DestinationPriority, which sets the order in which DoExitLogic
			// follows the links of one exit point.
			foreach(List<HSMRuntimeLink> exitLinkPointList in m_runtimeExitLinks.Values)
			{
				exitLinkPointList.Sort((HSMRuntimeLink link1, HSMRuntimeLink link2) => {return link1.DestinationPriority.CompareTo(link2.DestinationPriority);});
			}
		}
	}
	
	/// <summary>
	/// Resolves this state's entry links against the mapped child states, fatally asserting that
	/// source and destination points are in range. It then gathers those states as inner states
	/// ordered by UpdatePriority.
	/// </summary>
	public void SetupChildTreeDependantData(Dictionary<string, HSMLoader.HSMRefPair> templateRefToStateMap)
	{
		foreach(HSMLink entryLink in EntryLinks)
		{
			HSMLoader.HSMRefPair sibling;

			DebugUtils.FatalAssert(entryLink.SourceLinkPoint < EntryCount, "Source point on a link is not in range. Data has been corrupted, or fewer entries now exist than there used to be. Fix the data!");

			if(templateRefToStateMap.TryGetValue(entryLink.DestinationEntity, out sibling))
			{
				DebugUtils.FatalAssert(entryLink.DestinationLinkPoint < sibling.m_state.EntryCount, "Destination point on a link is not in range. Data has been corrupted, or fewer entries now exist than there used to be. Fix the data!");
				m_runtimeEntryLinks[entryLink.SourceLinkPoint].Add(new HSMRuntimeLink(entryLink.SourceLinkPoint, entryLink.DestinationLinkPoint, sibling.m_state));
			}
			else
			{
				DebugUtils.FatalAssert("Destination entity for an entry link does not exist. Data has been corrupted!");
			}
		}

		foreach(List<HSMRuntimeLink> entryLinkPointList in m_runtimeEntryLinks.Values)
		{
			entryLinkPointList.Sort((HSMRuntimeLink link1, HSMRuntimeLink link2) => {return link1.DestinationPriority.CompareTo(link2.DestinationPriority);});
		}

		foreach(HSMLoader.HSMRefPair child in templateRefToStateMap.Values)
		{
			m_innerStates.Add(child.m_state);
		}

		m_innerStates.Sort((HSMState child1, HSMState child2) => {return child1.UpdatePriority.CompareTo(child2.UpdatePriority);});
	}
			
	/// <summary>
	/// Only the first request is accepted until the parent consumes it. Example with ExitCount 2:
	/// RequestExit(1) returns true, and a following RequestExit(0) returns false and asserts. An
	/// out-of-range index is fatal.
	/// </summary>
	public bool RequestExit(int exitPoint)
	{
		if(!m_pendingExit.HasValue && exitPoint < ExitCount)
		{
			m_pendingExit = exitPoint;
			return true;
		}
		DebugUtils.FatalAssert(exitPoint < ExitCount, "Specified exit point does not exist. Exit is not possible.");
		DebugUtils.Assert(!m_pendingExit.HasValue, "An exit on {0} has already been requested. Exit via requested point {1} is not possible.", name, exitPoint);
		return false;
	}

	/// <summary>
	/// Resolves an exit alias through m_exitNameLookup; empty aliases were never added, so they
	/// cannot be requested by name.
	/// </summary>
	public bool RequestExit(string exitName)
	{
		if(m_exitNameLookup.ContainsKey(exitName))
		{
			return RequestExit(m_exitNameLookup[exitName]);
		}
		DebugUtils.Assert(string.Format("Exit requested on {0} - not a valid exit point", exitName, true));
		return false;
	}
	
	/// <summary>
	/// A load deferred by m_loadStatesOnEnter completes here once every descendant is Loaded or
	/// Active. Then the loadable and the active children are updated in priority order.
	/// </summary>
	public void StateUpdate()
	{
		if(m_innerState == InnerState.WaitingForChildrenToLoad && GetChildrenLoaded())
		{
			LoadInnerScene();
		}

		m_loadable.Methods.CallStateUpdate();

		for(int i = 0; i < m_innerStates.Count; i++)
		{
			HSMState logicState = m_innerStates[i];
			if(logicState.gameObject.activeInHierarchy)
			{
				logicState.StateUpdate();
			}
		}
	}

	public void StateRenderUpdate()
	{
		m_loadable.Methods.CallStateRenderUpdate();

		for(int i = 0; i < m_innerStates.Count; i++)
		{
			HSMState logicState = m_innerStates[i];
			if(logicState.gameObject.activeInHierarchy)
			{
				logicState.StateRenderUpdate();
			}
		}
	}

	/// <summary>
	/// Active children exit first, and each one that agrees is deactivated. If any child refuses,
	/// this state's own exit callback is skipped and false is returned, while the children that did
	/// exit stay inactive. On success it notifies the listener, unloads or releases content, and
	/// clears the entry context.
	/// </summary>
	public bool StateExit()
	{
		bool retVal = true;

		for(int i = 0; i < m_innerStates.Count; i++)
		{
			HSMState logicState = m_innerStates[i];
			if(logicState.gameObject.activeInHierarchy)
			{
				if(!logicState.StateExit())
				{
					retVal = false;
				}
				else
				{
					logicState.gameObject.SetActive(false);
				}
			}
		}

		if(retVal)
		{
			retVal = retVal && m_loadable.Methods.CallStateExit();
		}

		if(retVal)
		{
			if(m_hsmContext.m_stateMachineListener != null)
			{
				m_hsmContext.m_stateMachineListener.OnStateExit(this);
			}
			ReturnToInactiveState();
			m_entryContext = null;
		} 


		return retVal;
	}

	/// <summary>
	/// The entry context must exist before advancing, because reaching Active fires the entry links
	/// indexed by m_entryContext.EntryPoint.
	/// </summary>
	public void StateEnter(int entryPoint)
	{
		gameObject.SetActive(true);
		m_entryContext = new EntryContext() {EntryPoint = entryPoint};
		AdvanceToActiveState();
	}

	/// <summary>
	/// Does nothing for an inactive or childless state. In recursive mode the children resolve
	/// their own transitions first.
	/// </summary>
	public void UpdateTransitions(bool recursive)
	{
		if(!gameObject.activeInHierarchy || m_innerStates.Count == 0)
		{
			return;
		}

		if(recursive)
		{
			for(int i = 0; i < m_innerStates.Count; i++)
			{
				HSMState logicState = m_innerStates[i];
				logicState.UpdateTransitions(recursive);
			}
		}

		// Passes repeat while some child has a pending exit, since entering a sibling can leave it
		// with a new request. When a child refuses to exit, anotherPass becomes false; the current
		// pass still finishes, but no new pass starts.
		for(bool anotherPass = m_innerStates.Exists(s_isTransitionPending); anotherPass; anotherPass = anotherPass && m_innerStates.Exists(s_isTransitionPending))
		{
			for(int i = 0; i < m_innerStates.Count; i++)
			{
				HSMState logicState = m_innerStates[i];
				if(logicState.TransitionPending)
				{
					// PendingExitPoint has a public setter that skips RequestExit's checks, so the
					// range is tested again here; an invalid request is cleared rather than
					// followed.
					bool isValidExitPoint = logicState.PendingExitPoint != null && logicState.ExitCount > logicState.PendingExitPoint.Value;
					DebugUtils.Assert(isValidExitPoint, "Exit point on state {0} is not valid! State block will not be exited!", logicState);
					if(isValidExitPoint && logicState.StateExit())
					{
						DoExitLogic(logicState);
					}
					else if(!isValidExitPoint)
					{
						logicState.PendingExitPoint = null;
					}
					else
					{
						anotherPass = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the dictionary and adds one empty list for each index from 0 to count-1.
	/// </summary>
	private void GeneratePointDictionary(Dictionary<int, List<HSMRuntimeLink>> dictionary, int count)
	{
		dictionary.Clear();
		for(int i = 0; i < count; i++)
		{
			dictionary.Add(i, new List<HSMRuntimeLink>());
		}
	}

	private void BuildPointLookup()
	{
		BuildPointLookup(m_entryAliases, m_entryNameLookup);
		BuildPointLookup(m_exitAliases, m_exitNameLookup);
	}

	/// <summary>
	/// A non-empty alias used twice is fatal. Example: ["", "Done", "Fail"] maps Done to 1 and Fail
	/// to 2.
	/// </summary>
	private void BuildPointLookup(List<string> aliases, Dictionary<string, int> aliasLookup)
	{
		for(int i = 0; i < aliases.Count; i++)
		{
			if(!string.IsNullOrEmpty(aliases[i]))
			{
				DebugUtils.FatalAssert(!aliasLookup.ContainsKey(aliases[i]), "State {0} has the point alias {1} defined for multiple points. This will cause ambiguous behaviour if this point alias is used", name, aliases[i]);
				aliasLookup.Add(aliases[i], i);
			}
		}
	}

	/// <summary>
	/// Finds a child named after the scene under the context's proxy root, instantiating the prefab
	/// there only if none exists, so states that name the same scene share one instance.
	/// m_sceneReference then points at the instance rather than the prefab.
	/// </summary>
	private void CreateSceneProxyRootIfNecessary()
    {
        if (SceneReference != null)
		{
			Transform sceneProxyRoot =  m_hsmContext.m_sceneProxyRoot.FindChild(SceneReference.SceneData.SceneName);
			if(sceneProxyRoot == null)
			{
				sceneProxyRoot = (GameObject.Instantiate(SceneReference.gameObject) as GameObject).transform;
				sceneProxyRoot.name = SceneReference.SceneData.SceneName;
				sceneProxyRoot.parent = m_hsmContext.m_sceneProxyRoot;
			}
			m_sceneReference = sceneProxyRoot.GetComponent<SceneBundleProxy>();
		}
    }
	
	/// <summary>
	/// Runs on the parent for a child that agreed to exit. It records the exit point, clears the
	/// request and deactivates the child before following that point's links in sorted order.
	/// </summary>
	private void DoExitLogic(HSMState state)
	{
		state.m_lastExitPoint = state.PendingExitPoint;
		state.PendingExitPoint = null;
		state.gameObject.SetActive(false);

		for(int i = 0; i < state.m_runtimeExitLinks[state.m_lastExitPoint.Value].Count; i++)
		{
			HSMRuntimeLink link = state.m_runtimeExitLinks[state.m_lastExitPoint.Value][i];
			bool success = false;
			if(link.DestinationEntity == this) // Then we are exiting the current state and transitioning to the next one.
			{
				success = RequestExit(link.DestinationPoint);
				DebugUtils.Assert(success, "Target entity denied exit transition! It may already be transitioning, or (worse) you may have specified an invalid exit point!");
			}
			else if(link.DestinationEntity != null) // Otherwise just change the state.
			{
				// Activates the sibling before StateEnter, which also activates it itself.
				link.DestinationEntity.gameObject.SetActive(true);
				link.DestinationEntity.StateEnter(link.DestinationPoint);
				success = true;
			}
			else
			{
				DebugUtils.FatalAssert("Link not bound to correct entities!");
			}
			DebugUtils.Assert(success, "Transition failed - if you do not see another assert it is likely that the target entity was not valid");
		}
	}

	/// <summary>
	/// Triggers an external load on every inner state; the recursive flag passes the load down to
	/// deeper levels.
	/// </summary>
	private void LoadChildStates(bool recursive)
	{
		for(int i = 0; i < m_innerStates.Count; i++)
		{
			HSMState logicState = m_innerStates[i];
			logicState.TriggerExternalLoad(recursive);
		}
	}

	private void UnloadChildStates(bool recursive)
	{
		for(int i = 0; i < m_innerStates.Count; i++)
		{
			HSMState logicState = m_innerStates[i];
			logicState.TriggerExternalUnload(recursive);
		}
	}
	
	/// <summary>
	/// The flag is set before loading so that OnSceneLoaded stops at Loaded instead of Active.
	/// </summary>
	private void TriggerExternalLoad(bool recursive)
	{
		m_loadedExternally = true;
		LoadInnerScene();
		if(recursive)
		{
			LoadChildStates(recursive);
		}
	}

	private void TriggerExternalUnload(bool recursive)
	{
		m_loadedExternally = false;
		UnloadInnerScene();
		if(recursive)
		{
			UnloadChildStates(recursive);
		}
	}

	/// <summary>
	/// With considerChildren the check recurses through all descendants; a state with no children
	/// counts its children as loaded.
	/// </summary>
	private bool GetLoaded(bool considerChildren)
	{
		return (m_innerState == InnerState.Loaded || m_innerState == InnerState.Active) && (!considerChildren || GetChildrenLoaded());
	}

	private bool GetChildrenLoaded()
	{
		return !m_innerStates.Exists((HSMState state) => {return !state.GetLoaded(true);});
	}

	/// <summary>
	/// The state is set to Loading before Load starts; OnSceneLoaded later moves it to Loaded or
	/// Active.
	/// </summary>
	private void LoadInnerScene()
	{
		DebugUtils.Assert(m_logicReference == null || m_sceneReference == null, "Both the logic and scene references should not be set! Only the scene will be loaded!");

		SetInternalState(InnerState.Loading);
		
		m_loadable.Load(OnSceneLoaded);
	}

	private void UnloadInnerScene()
	{
		DebugUtils.Assert(m_innerState != InnerState.Loading, "Unloading a scene before loading finished! {0}", name);
		m_loadable.Unload();
		SetInternalState(InnerState.Inactive);
	}
		
	/// <summary>
	/// External loads go straight from Loaded to Active. With m_loadStatesOnEnter, all descendants
	/// are preloaded and StateUpdate loads this state's own content once they are ready. Otherwise
	/// this state's own content is loaded at once.
	/// </summary>
	private void AdvanceToActiveState()
	{
		if(m_loadedExternally)
		{
			DebugUtils.FatalAssert(m_innerState == InnerState.Loaded, "State {0} is in state {1}. Cannot be entered - probably already active!", name, m_innerState);
			SetInternalState(InnerState.Active);
		}
		else if(m_loadStatesOnEnter)
		{
			LoadChildStates(true);
			SetInternalState(InnerState.WaitingForChildrenToLoad);
		}
		else
		{
			LoadInnerScene();
		}
	}
				
	/// <summary>
	/// Mirrors AdvanceToActiveState: self-loaded content, and preloaded children, are unloaded;
	/// externally loaded content is released and left in Loaded so it can be entered again.
	/// </summary>
	private void ReturnToInactiveState()
	{
		if(!m_loadedExternally)
		{
			UnloadInnerScene();
			if(m_loadStatesOnEnter)
			{
				UnloadChildStates(true);
			}
		}
		else
		{
			m_loadable.ReleaseAndDeactivate();
			SetInternalState(InnerState.Loaded);
		}
	}

	/// <summary>
	/// Gives this state and each direct child ref a new GUID and rewrites link destinations to
	/// match. That covers child exit links aimed at this state, plus child exit links and entry
	/// links aimed at each renamed child.
	/// </summary>
	public void RegenerateGUID()
	{
		string otherGUID = Guid.NewGuid().ToString();

		List<HSMStateRef> refList = new List<HSMStateRef>();
		foreach(Transform child in transform)
		{
			HSMStateRef reference = child.GetComponent<HSMStateRef>();
			if(reference != null)
			{
				refList.Add(reference);
			}
		}

		foreach(HSMStateRef reference in refList)
		{
			foreach(HSMLink link in reference.ExitLinks)
			{
				if(link.DestinationEntity == m_guidString)
				{
					link.DestinationEntity = otherGUID;
				}
			}
		}

		m_guidString = otherGUID;

		foreach(HSMStateRef reference in refList)
		{
			string tempGUID = reference.GUIDString;
			reference.RegenerateGUID();
			otherGUID = reference.GUIDString;

			foreach(HSMStateRef otherRef in refList)
			{
				foreach(HSMLink link in otherRef.ExitLinks)
				{
					if(link.DestinationEntity == tempGUID)
					{
						link.DestinationEntity = otherGUID;
					}
				}
			}

			foreach(HSMLink link in m_definition.EntryLinks)
			{
				if(link.DestinationEntity == tempGUID)
				{
					link.DestinationEntity = otherGUID;
				}
			}
		}
	}
	
	/// <summary>
	/// Callback from the loadable. It stops at Loaded for states loaded by their parent; otherwise
	/// it moves to Active, which runs the enter logic.
	/// </summary>
	private void OnSceneLoaded(GameObject sceneRoot, params object[] parameters)
	{
		SetInternalState(m_loadedExternally ? InnerState.Loaded : InnerState.Active);
	}
	
	/// <summary>
	/// Setting the current state again does nothing, so enter logic cannot repeat. On Active the
	/// loadable's content is bound and its enter callback runs before the children linked to the
	/// entry point are entered.
	/// </summary>
	private void SetInternalState(InnerState newState)
	{
		if(m_innerState != newState)
		{
			m_innerState = newState;
			if(m_innerState == InnerState.Active)
			{
				m_loadable.BindExclusiveAndActivate();
				m_loadable.Methods.CallStateEnter();
				if(m_hsmContext.m_stateMachineListener != null)
				{
					m_hsmContext.m_stateMachineListener.OnStateEnter(this);
				}
				InvokeEntryTransitions();
			}
		}
	}

	/// <summary>
	/// Enters every child linked from the current entry point in priority order. It then resolves
	/// any exits those children requested during their own enter straight away.
	/// </summary>
	private void InvokeEntryTransitions()
	{
		foreach(HSMRuntimeLink link in m_runtimeEntryLinks[m_entryContext.EntryPoint])
		{
			link.DestinationEntity.gameObject.SetActive(true);
			link.DestinationEntity.StateEnter(link.DestinationPoint);
		}

		UpdateTransitions(false);
	}

	#endregion

}
