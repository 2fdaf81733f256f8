/*
 * Places a reference to another state block (m_referenceEntity) inside a state machine graph, with
 * its own static state, aggregation settings, update priority, exit links, GUID and editor
 * position. The nested Definition is the XML snapshot: SetupFromDefinition fills the component
 * from one and GetDefinition builds one back. SetupFromDefinition stores only the referenced
 * block's GUID, and BindReferenceEntity then resolves it through the HSMLoader above this object.
 * Name, EntryPoints and ExitPoints read m_referenceEntity, so they need that binding first.
 * ConcreteStateBlock finds the first child HSMState and caches it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

// HSMStateRef

public class HSMStateRef : MonoBehaviour, HSMEditor.IPointCollection, HSMEditor.IEditorPositioned, HSMEditor.IPointPositionHolder
{
    #region Code

	// A definition is an xml serializable object and represents a child node of an hsm (used in LoadHSM)
    [XmlType(TypeName="HSMStateRef")]
    public class Definition
    {
		[XmlAttribute]
		public string Name { get; set; }
		[XmlAttribute]
		public string GUIDString { get; set; }
		[XmlAttribute]
		public string ReferenceEntityGUID { get; set; }
		[XmlAttribute]
		public bool AggregateParentStaticState { get; set; }	
		
		/// <summary>
		/// The lists start empty, so a Definition never hands out a null list even when the XML has
		/// no elements for them.
		/// </summary>
		private List<HSMLink> m_exitLinks = new List<HSMLink>();
		private List<HSMDataPair> m_staticState = new List<HSMDataPair>();
		private List<HSMDataPair> m_aggregateStateKeysAs = new List<HSMDataPair>();

		public List<HSMLink> ExitLinks { get { return m_exitLinks; } }

		[XmlAttribute]
		public int UpdatePriority { get; set; }

		public List<HSMDataPair> StaticState { get { return m_staticState; } }
		
		/// <summary>
		/// Unlike ExitLinks and StaticState, this has a setter, so GetDefinition can set it to
		/// null.
		/// </summary>
		public List<HSMDataPair> AggregateStateKeysAs { get { return m_aggregateStateKeysAs; } set { m_aggregateStateKeysAs = value; } }
		
		/// <summary>
		/// EditorPosition is XmlIgnore, so the position is written and read only through this
		/// string form and parsed back by ConvertVector2FromString.
		/// </summary>
		[XmlAttribute]
		public string EditorPositionAsString { get { return EditorPosition.ToString(); } set { EditorPosition = HSMEditor.Helpers.ConvertVector2FromString(value); } }
		[XmlIgnore]
		public Vector2 EditorPosition { get; set; }
    }
    #endregion
	//
	// DATA
	//
	#region Data	
	// found in the xml. This needs to work regardless of the name, so we store the actual asset
	[SerializeField] HSMState m_referenceEntity 					= null;
	[SerializeField] bool m_aggregateParentStaticState 				= false;

	[SerializeField] int m_updatePriority 							= 0;
	


	[SerializeField] List<HSMDataPair> m_staticState 				= new List<HSMDataPair>();
	[SerializeField] List<HSMDataPair> m_aggregateStateKeysAs 		= new List<HSMDataPair>();

	/// <summary>
	/// Not serialized: it is filled on first read of ConcreteStateBlock.
	/// </summary>
	private HSMState m_concreteStateBlock = null;

	// component references (cached at create time)
	[HideInInspector][SerializeField] private List<HSMLink> m_exitLinks 	= new List<HSMLink>(); // Data that needs to be saved. Saved in the child object
	/// <summary>
	/// Each new component gets a fresh GUID at creation. SetupFromDefinition overwrites it with the
	/// saved one, and RegenerateGUID replaces it.
	/// </summary>
	[HideInInspector][SerializeField] string m_guidString 					= System.Guid.NewGuid().ToString();
	/// <summary>
	/// GUID of the referenced block, kept so BindReferenceEntity can find the asset again after
	/// loading.
	/// </summary>
	[SerializeField][HideInInspector] string m_referenceEntityGUID			= string.Empty;
	[HideInInspector][SerializeField] private Vector2 m_editorPosition 		= Vector2.zero;
	#endregion
	
	//
	// PUBLIC METHODS|
	//
	#region Public
	System.Collections.Generic.List<HSMEditor.ConnectionPoint> HSMEditor.IPointCollection.EntryPoints
	{
		get 
		{
			List<HSMEditor.ConnectionPoint> points = new List<HSMEditor.ConnectionPoint>();
			// Expects m_referenceEntity to be bound and reads its entry count and aliases.
			for(int i = 0; i < m_referenceEntity.EntryCount; ++i)
			{
				// An empty alias falls back to the index, e.g. an empty alias at index 2 gives
				// "Entry 2".
				string name = string.IsNullOrEmpty(m_referenceEntity.EntryAliases[i]) ? string.Format("Entry {0}", i) : m_referenceEntity.EntryAliases[i];
				// true marks an entry point and i is its index on the referenced block.
				points.Add(new HSMEditor.ConnectionPoint(true, name, i, this));
			}
			
			return points;
		}
	}
	
	// list of connection points ( index ) exiting from this object
	System.Collections.Generic.List<HSMEditor.ConnectionPoint> HSMEditor.IPointCollection.ExitPoints
	{
		get 
		{ 
			List<HSMEditor.ConnectionPoint> points = new List<HSMEditor.ConnectionPoint>();
			for(int i = 0; i < m_referenceEntity.ExitCount; ++i)
			{
				string name = string.IsNullOrEmpty(m_referenceEntity.ExitAliases[i]) ? string.Format("Exit {0}", i) : m_referenceEntity.ExitAliases[i];
				// false marks an exit point, with the same fallback naming, e.g. "Exit 0".
				points.Add(new HSMEditor.ConnectionPoint(false, name, i, this));
			}
			
			return points;
		}
	}
	
	Vector2 HSMEditor.IEditorPositioned.Position
	{
		get { return m_editorPosition; }
		set { m_editorPosition = value; }
	}
	
	public List<HSMLink> ExitLinks { get {return m_exitLinks;} }

	/// <summary>
	/// This is the referenced block's object name, not this object's own name, which
	/// SetupFromDefinition sets and GetDefinition saves.
	/// </summary>
	public string Name { get { return m_referenceEntity.name; } }
	public string GUIDString { get { return m_guidString; } }
	
	public HSMState ReferencedEntity { get { return m_referenceEntity; } }
	public List<HSMDataPair> StaticState { get { return m_staticState; } }
	public List<HSMDataPair> AggregateStateKeysAs { get { return m_aggregateStateKeysAs; } }
	public bool AggregateParentStaticState { get { return m_aggregateParentStaticState; } }
	public int UpdatePriority { get { return m_updatePriority; } }
	
	public HSMState ConcreteStateBlock 
	{
		get 
		{
			// Only a successful find is cached, so while no child has an HSMState every read
			// searches again.
			if(m_concreteStateBlock == null)
			{
				// find child stateblock objects
				foreach(Transform trans in transform)
				{
					// Iterating a Transform visits direct children only, and the first child with
					// an HSMState wins.
					m_concreteStateBlock = trans.GetComponent<HSMState>();
					if(m_concreteStateBlock != null)
						break;
				}
			}		 
	
			return m_concreteStateBlock;
		}
	}
	
	public void SetupFromDefinition(Definition definition)
	{
		// Links are appended to any already present, while static state and aggregate keys below
		// are replaced with copies.
		m_exitLinks.AddRange(definition.ExitLinks);
		// A new list is built, but it holds the same HSMDataPair objects as the definition.
		m_staticState = new List<HSMDataPair>(definition.StaticState);
		m_guidString = definition.GUIDString;
		m_referenceEntityGUID = definition.ReferenceEntityGUID;
		m_aggregateParentStaticState =  definition.AggregateParentStaticState;
		m_aggregateStateKeysAs = new List<HSMDataPair>(definition.AggregateStateKeysAs);
		m_updatePriority = definition.UpdatePriority;
		m_editorPosition = definition.EditorPosition;
		// Renames this GameObject to the saved name.
		name = definition.Name;
	}
	
	public void BindReferenceEntity()
	{
		// find the loader and get the entity
		if(transform.parent == null)
		{
			DebugUtils.Assert("Parent does not exist! State ref cannot be bound to a reference entity");
			return;
		}
		
		// find the loader by traversing up
		HSMLoader loader = null;
		
		Transform parent = transform.parent;
		// Checks the direct parent first, then each ancestor up to the root, and stops at the
		// first one carrying an HSMLoader.
		do
		{
			loader = parent.GetComponent<HSMLoader>();
			parent = parent.parent;
		}
		while(loader == null && parent != null);

		DebugUtils.Assert(loader != null, "Loader does not exist! Reference entity cannot be bound on a state ref!");
		if(loader != null)
		{
			// Resolves the stored GUID to the block loaded by that loader.
			m_referenceEntity = loader.GetStateBlockByGUID(m_referenceEntityGUID);
		}
	}
	
	public Definition GetDefinition()
	{
		Definition def = new Definition();
		// Unity's object-to-bool check gives an empty GUID when no block is bound or it has been
		// destroyed.
		def.ReferenceEntityGUID = m_referenceEntity ? m_referenceEntity.GUIDString : string.Empty;
		def.GUIDString = m_guidString;
		// The definition shares the same HSMLink objects, so the refresh below also updates this
		// component's own links.
		def.ExitLinks.AddRange(m_exitLinks);
		
		// re-verify link names before saving
		foreach(HSMLink link in def.ExitLinks)
		{
			link.RefreshDestinationEntityName();
		}
		
		def.Name = name;
		def.AggregateParentStaticState = m_aggregateParentStaticState;
		def.UpdatePriority = m_updatePriority;

		foreach(HSMDataPair pair in m_staticState)
		{
			// New pairs are made so later edits on this component do not change the saved
			// definition.
			def.StaticState.Add(new HSMDataPair(pair.Key, pair.Value));
		}
		
		if(m_aggregateStateKeysAs.Count > 0)
		{
			foreach(HSMDataPair pair in m_aggregateStateKeysAs)
			{
				def.AggregateStateKeysAs.Add(new HSMDataPair(pair.Key, pair.Value));
			}
		}
		else
		{
			// An empty list is saved as null, so the serializer writes nothing for it.
			def.AggregateStateKeysAs = null;
		}
		
		def.EditorPosition = m_editorPosition;

		return def;
	}
	
	public void RegenerateGUID()
	{
		// Gives this ref a new identity, which the next GetDefinition saves.
		m_guidString = System.Guid.NewGuid().ToString();
	}
	#endregion
}
