/*
 * Builds a runnable state machine from state block templates, each read from a text asset into a
 * child of this object, whose HSMStateRef children name other blocks. GenerateActualHSM checks the
 * templates for cycles and bad links, clones the root block under a new HSM Controller, and Unroll
 * recursively replaces each reference with a clone of the block it names. Start runs loading,
 * building and activation in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class HSMLoader : MonoBehaviour
{
	#region members
	//Original tree root.
	[SerializeField]  
	TextAsset m_rootStateAsset;
	
	//Root state block in our stack.
	HSMState m_rootStateBlock;
	
	//current entry point
	[SerializeField] 
	int m_rootEntryPoint = 0;
	
	[SerializeField]
	HSMContext m_hsmContext = new HSMContext();

	#endregion
	#region properties
	
	public TextAsset RootStateAsset
	{
		get
		{
			return m_rootStateAsset;
		}
	}
	
	public HSMContext Context
	{
		get 
		{
			return m_hsmContext;
		}
	}
	
	#endregion
	#region methods

	public HSMState GetStateBlockByGUID(string guid)
	{
		HSMState result = null;
		
		HSMState[] states = gameObject.GetComponentsInChildren<HSMState>();
		
		foreach (HSMState state in states)
		{
			if (state.GUIDString == guid)
			{
				result = state;
				break;
			}
		}
		
		return result;
	}
	
	public void Start()
	{	
		// Resources are read only when no blocks exist yet, so blocks already placed under the
		// loader are kept.
		if (transform.childCount == 0)
		{
			LoadHSM();
		}
		
		SetRootBlockInternal();
		
		GenerateActualHSM();
		
		if (FindRelevantHSMController() != null)
		{
			FindRelevantHSMController().ActivateHSM(m_rootEntryPoint);	
		}
		
		// Deactivating the loader afterwards leaves every template block inactive.
		gameObject.SetActive(false);
	}
	
	//NOTE: Destroy Immediate is used here as Destroy will not guarantee that these states will be truly dead by the time unroll is called.
	public void GenerateActualHSM()
	{
		// Any controller this loader built before is destroyed first, so a second call rebuilds
		// instead of adding another tree.
		if (FindRelevantHSMController() != null)
		{
			DestroyImmediate(FindRelevantHSMController().gameObject);
		}
		
		SetRootBlockInternal();
		
		if (m_rootStateBlock != null && !DetectErrors())
		{
			GameObject hsmController = new GameObject("HSM Controller");
			hsmController.transform.parent = m_hsmContext.m_controllerRoot;
			HSMController controller = hsmController.AddComponent<HSMController>();
			controller.Loader = this;
			
			GameObject root = GameObject.Instantiate(m_rootStateBlock.gameObject) as GameObject;
			root.name = m_rootStateBlock.name;
			root.transform.parent = hsmController.transform;
			HSMState rootState = root.GetComponent<HSMState>();

			rootState.SetupNonTreeDependantData(null, new List<HSMDataPair>(), 0, m_hsmContext);
			
			Unroll(rootState, m_rootStateBlock, m_hsmContext);
			
			UnityHierarchyTraversal.DepthFirstAllEntities(root.transform, (t) => { t.gameObject.SetActive(false); });
		}
	}
	
	void SetRootBlockInternal()
	{
		if (m_rootStateAsset == null)
		{
			return;
		}
		
		// Matching is by asset name; a same-named child without an HSMState is passed over and the
		// search goes on.
		foreach (Transform child in transform)
		{
			if (child.name == m_rootStateAsset.name)
			{
				m_rootStateBlock = child.GetComponent<HSMState>();
				
				if (m_rootStateBlock != null)
				{
					break;
				}
			}
		}
	}
	
	public void LoadHSM()
	{
		ClearHSM();
			
		// Every TextAsset under the context's state path becomes one child block named after the
		// asset; the root is the block whose asset is the same object as m_rootStateAsset.
		var resources = Resources.LoadAll(m_hsmContext.m_statePath, typeof(TextAsset));
		
		foreach (var resource in resources)
		{
			TextAsset stateAsset = resource as TextAsset;
			
			if (stateAsset != null)
			{
				GameObject stateBlock = new GameObject(stateAsset.name);
				stateBlock.transform.parent = transform;
				HSMState state = stateBlock.AddComponent<HSMState>();
				state.DeserializeFromString(stateAsset.text, m_hsmContext);
				
				if (stateAsset == m_rootStateAsset)
				{
					m_rootStateBlock = state;
				}
			}
		}	
		
		ProcessStatesPostLoad();
	}
	
	public void NotifyExternallyLoaded(HSMState rootBlock)
	{
		m_rootStateBlock = rootBlock;
		
		ProcessStatesPostLoad();
	}
		
	/// <summary>
	/// Binds every HSMStateRef under this object after all blocks exist, then runs the error checks
	/// for their assertions; the returned flag is not used here.
	/// </summary>
	void ProcessStatesPostLoad()
	{		
		HSMStateRef[] tmpStateRef = GetComponentsInChildren<HSMStateRef>();
		
		foreach (var tmp in tmpStateRef)
		{
			tmp.BindReferenceEntity();
		}
		
		DetectErrors();
	}
	
	public void ClearHSM()
	{
		//NOTE: Clear out all of our children.
		List<Transform> children = new List<Transform>();
		
		// Children are gathered first because destroying them while enumerating the transform
		// would change the collection being walked.
		foreach (Transform child in transform)
		{
			children.Add(child);
		}
		
		foreach (Transform t in children)
		{
			DestroyImmediate(t.gameObject);
		}
	}
		
	/// <summary>
	/// Inflates one level, then recurses: each child of templateState that is an HSMStateRef with a
	/// referenced block becomes a clone of that block under treeState. Termination relies on the
	/// template graph having no cycles, which DetectRecursion checks before GenerateActualHSM calls
	/// this.
	/// </summary>
	public static void Unroll(HSMState treeState, HSMState templateState, HSMContext context)
	{
		Dictionary<string, HSMRefPair> statesInflated = new Dictionary<string, HSMRefPair>();
		
		foreach (Transform child in templateState.transform)
		{
			HSMStateRef stateRef = child.GetComponent<HSMStateRef>();
		
			if (stateRef != null && stateRef.ReferencedEntity != null)
			{
				List<HSMDataPair> combinedState = new List<HSMDataPair>();
				combinedState.AddRange(stateRef.StaticState);
				
				// Parent static state overrides or extends the reference's own. Example: the
				// parent has speed=5, the ref maps speed to maxSpeed and holds maxSpeed=2; the key
				// becomes maxSpeed, which exists, so combined ends with maxSpeed=5. A key absent
				// from the ref is appended.
				if (stateRef.AggregateParentStaticState)
				{
					foreach (var dataPair in treeState.StaticState)
					{					
						string key = dataPair.Key;
						
						var keyMapping = stateRef.AggregateStateKeysAs.Find((keyMap) => { return keyMap.Key == key; });
										
						if (keyMapping != null)
						{
							key = keyMapping.Value;
						}
						
						var existingPair = stateRef.StaticState.Find((dp) => { return dp.Key == key; });
						
						if (existingPair != null)
						{
							combinedState[combinedState.FindIndex((dp) => { return dp.Key == key; })] = new HSMDataPair(key, dataPair.Value);
						}
						else
						{
							combinedState.Add(new HSMDataPair(key, dataPair.Value));
						}
					}
				}
				
				GameObject child_root = GameObject.Instantiate(stateRef.ReferencedEntity.gameObject) as GameObject;
				child_root.name = stateRef.name;
				child_root.transform.parent = treeState.transform;		
				HSMState childState = child_root.GetComponent<HSMState>();
				childState.SetupNonTreeDependantData(treeState, combinedState, stateRef.UpdatePriority, context);
								    
				// Keyed by the reference's GUID; Dictionary.Add throws if two references share one
				// GUID.
				statesInflated.Add(stateRef.GUIDString, new HSMRefPair {m_state = childState, m_stateRef = stateRef});
			}
		}
		
		// Sibling data is set in a second pass because each state receives the map of all its
		// inflated siblings, which is complete only after the first loop.
		foreach (var stateRef in statesInflated)
		{
			HSMState stateBlock = stateRef.Value.m_state;
			HSMStateRef stateRefBlock = stateRef.Value.m_stateRef;
			stateBlock.SetupSiblingTreeDependantData(stateRefBlock, statesInflated);
			Unroll(stateBlock, stateRefBlock.ReferencedEntity, context);
		}
		
		treeState.SetupChildTreeDependantData(statesInflated);
	}	
	
	/// <summary>
	/// The checks short-circuit: once one reports a problem the later ones are skipped, so only the
	/// first kind of error is asserted.
	/// </summary>
	public bool DetectErrors()
	{	
		bool result = false;
		
		if (!m_rootStateBlock)
		{
			SetRootBlockInternal();
		}
		
		result = result || DetectRecursion();
		
		result = result || DetectBadStateBlocks();
		
		result = result || DetectBadTransitions();
		
		return result;
	}
	
	bool DetectBadTransitions()
	{
		bool result = false;
		
		HSMState[] states = gameObject.GetComponentsInChildren<HSMState>();
		
		foreach (HSMState state in states)
		{
			if (!state.VerifyTransitionsSafe())
			{
				DebugUtils.FatalAssert("State block {0} has unsafe transitions - HSM will not unroll.", state.name);	
				
				result = true;		
			}	
		}
		
		return result;
	}
	
	bool DetectBadStateBlocks()
	{
		bool result = false;
		
		HSMState[] states = gameObject.GetComponentsInChildren<HSMState>();
		
		foreach (HSMState tmpState in states)
		{
			if (tmpState.SceneReference != null && tmpState.LogicReference != null)
			{
				DebugUtils.FatalAssert("State block {0} links to both a scene and a logic reference - HSM will not unroll.", tmpState.name);
				result = true;
			}
			
			HSMStateRef[] stateRefs = tmpState.GetComponentsInChildren<HSMStateRef>();
			
			foreach (HSMStateRef stateRef in stateRefs)
			{
				if (stateRef.ReferencedEntity == null)
				{
					DebugUtils.FatalAssert("State child of block lacks a reference entity, and therefore cannot be instantiated - HSM will not unroll.", stateRef.name, tmpState.name);
					result = true;
				}
			}
		}
		
		return result;
	}
	
	bool DetectRecursion()
	{
		if (m_rootStateBlock != null)
		{
			bool detectRecursion = GetStateCausesRecursion(m_rootStateBlock, new Stack<HSMState>());
			
			DebugUtils.FatalAssert(!detectRecursion, "Tree has recursion in it! Tree cannot be unrolled!");	
			
			return detectRecursion;				
		}
		
		return false;
	}
	
	/// <summary>
	/// Depth-first search with seenBlocks as the current path, popped on the way back, so a block
	/// referenced from two separate branches passes. Example: A refs B and C, both ref D, no cycle;
	/// if D also refs A, A is found on the stack and true is returned.
	/// </summary>
	bool GetStateCausesRecursion(HSMState stateBlock, Stack<HSMState> seenBlocks)
	{
		if (seenBlocks.Contains(stateBlock))
		{
			return true;
		}
		
		seenBlocks.Push(stateBlock);
		
		foreach (Transform t in stateBlock.transform)
		{
			var stateRef = t.GetComponent<HSMStateRef>();
			
			if (stateRef != null && stateRef.ReferencedEntity != null)
			{
				if (GetStateCausesRecursion(stateRef.ReferencedEntity, seenBlocks))
				{
					return true;
				}
			}
		}
		
		seenBlocks.Pop();
		
		return false;
	}
	
	/// <summary>
	/// Scans every loaded HSMController for the one whose Loader is this object; null if none.
	/// </summary>
	HSMController FindRelevantHSMController()
	{
		var controllers = FindObjectsOfType(typeof(HSMController));
		HSMController result = null;
		
		foreach (var controller in controllers)
		{
			HSMController thisController = controller as HSMController;
			
			if (thisController && thisController.Loader == this)
			{
				result = thisController;
				break;
			}
		}
		
		return result;
	}
	#endregion
	
	public struct HSMRefPair
	{
		public HSMState m_state;
		public HSMStateRef m_stateRef;
	}
}
