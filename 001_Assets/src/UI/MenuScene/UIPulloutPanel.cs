using UnityEngine;

/// <summary>
/// Slides horizontally between the open, closed and hidden x positions using SpringPosition.
/// AboutTo* events fire when a target is set, and Did* events fire when the spring finishes.
/// </summary>
[RequireComponent(typeof(SpringPosition))]
public class UIPulloutPanel : MonoBehaviour 
{
	// our callback delegates
	public event System.Action<UIPulloutPanel> AboutToOpenEvent;
	public event System.Action<UIPulloutPanel> AboutToCloseEvent;
	public event System.Action<UIPulloutPanel> AboutToHideEvent;
	public event System.Action<UIPulloutPanel> DidOpenEvent;
	public event System.Action<UIPulloutPanel> DidCloseEvent;
	public event System.Action<UIPulloutPanel> DidHideEvent;

	[SerializeField] private bool m_enableDrag = false;
	[SerializeField] private bool m_ignoreDragRelease = false;

	[SerializeField] private float m_leftSnapOffset = 100.0f;   // this is added to size of the anchored object
	[SerializeField] private float m_rightSnapOffset = 100.0f; // this is added to anchored origin (can be 0.0 if always fully extended)
	
	[SerializeField] private float m_disappearOffset = 200.0f;  // the shifting of the panel once its disappears

	[SerializeField] private float m_swipeVelThreshold = 50.0f; // before we check for open / close drags
	[SerializeField] private float m_swipeVelocityDampening = 1000.0f;

	/// <summary>
	/// Closed and hidden x equal m_anchorOffset * m_nguiWidth + offset. With the defaults and a
	/// width of 1024, closed is -924, hidden is -824 and open is 100.
	/// </summary>
	[SerializeField] private float m_anchorOffset = -1.0f;      // this compensates for NGUI's weird anchoring system
	[SerializeField] private LeftSnapMethod m_leftSnapMethod = LeftSnapMethod.Fixed;

	[SerializeField] private GameObject m_disableChild;

	private bool m_open = false;
	private bool m_hidden = false;
	private float m_xVelocity = 0.0f;

	private bool m_touchDown = false;
	private Vector3 m_lastTouchPosition = Vector3.zero;

	private float m_nguiWidth = 1024.0f;

	private bool m_ignoreInput = false;

	// cached links
	private Transform m_transform;
	private UIPanel m_panel;
	private SpringPosition m_spring;
	private UIPulloutTab[] m_tabs;

	public UIPanel Panel
	{
		get
		{
			return m_panel;
		}
	}

	public bool IsOpen 
	{ 
		get
		{
			return m_open;
		}
	}

	public bool IsHidden
	{
		get
		{
			return m_hidden;
		}
	}

	public float LeftSnapOffset
	{
		get
		{
			return m_leftSnapOffset;
		}
		set
		{
			m_leftSnapOffset = value;
		}
	}

	public float RightSnapOffset
	{
		get
		{
			return m_rightSnapOffset;
		}
		set
		{
			m_rightSnapOffset = value;
		}
	}

	public UIPulloutTab[] Tabs
	{
		get
		{
			return m_tabs;
		}
	}

	public UIPulloutTab MainTab
	{
		get
		{
			// Throws when no tabs are bound.
			return m_tabs[0];
		}
	}

	public bool IgnoreInput
	{
		get
		{
			return m_ignoreInput;
		}
		set
		{
			m_ignoreInput = value;
		}
	}

	public bool EnableDrag
	{
		get
		{
			return m_enableDrag;
		}
		set
		{
			// Rebinds drag handlers only while live, otherwise OnEnable binds them. This keeps the
			// subscriptions matching m_enableDrag, so OnDisable removes exactly what was added.
			if ( m_enableDrag != value && enabled && gameObject.activeInHierarchy )
			{
				if ( value == true )
				{
					for ( int i = 0; i < (int)m_tabs.Length; ++i )
					{
						m_tabs[i].DragStartEvent += OnTabDragStart;
						m_tabs[i].DragEndEvent += OnTabDragEnd;
					}
				}
				else
				{
					for ( int i = 0; i < (int)m_tabs.Length; ++i )
					{
						m_tabs[i].DragStartEvent -= OnTabDragStart;
						m_tabs[i].DragEndEvent -= OnTabDragEnd;
					}
				}
			}
			m_enableDrag = value;
		}
	}

	void Awake()
	{
		// cache basic data
		m_transform = transform;
		m_panel = m_transform.GetComponent<UIPanel>();
		m_nguiWidth = Utilities.NGUIWidth;

		// find all our tab panels
		m_tabs = GetComponentsInChildren<UIPulloutTab>(true);
		m_spring = GetComponent<SpringPosition>();

		m_spring.onFinished += OnSpringFinished;

		// convert our left snap to be relative to the right
		if ( m_leftSnapMethod != LeftSnapMethod.Fixed )
		{
			// Example with a width of 1024 and offsets of 100. DynamicPositive gives left 1124 and
			// right -100. DynamicNegative gives left -924 and right 100.
			m_leftSnapOffset += m_nguiWidth * ((m_leftSnapMethod==LeftSnapMethod.DynamicNegative) ? -1 : 1);
			m_rightSnapOffset *= ((m_leftSnapMethod==LeftSnapMethod.DynamicNegative) ? 1 : -1);
		}
	}

	void Start()
	{
		// positions us off screen
		Vector3 offsetPosition = transform.localPosition;
		// Always starts at the hidden position, whatever m_open says.
		offsetPosition.x = m_anchorOffset * m_nguiWidth + m_disappearOffset;
		transform.localPosition = offsetPosition;

		// set our touch position, so if it gets inputted nothing happens
		m_lastTouchPosition = Vector3.zero;

		// disable our child if it isn't open
		if ( m_open == false && m_disableChild != null )
		{
			m_disableChild.SetActive( false );
		}
	}

	void OnEnable()
	{
		// bind the UIPulloutTab controls
		foreach ( UIPulloutTab tab in m_tabs )
		{
			tab.ClickEvent += OnTabClick;

			if ( m_enableDrag == true )
			{
				tab.DragStartEvent += OnTabDragStart;
				tab.DragEndEvent += OnTabDragEnd;
			}
		}
	}

	void OnDisable()
	{
		// unbind the UIPulloutTab controls
		foreach ( UIPulloutTab tab in m_tabs )
		{
			tab.ClickEvent -= OnTabClick;

			if ( m_enableDrag == true )
			{
				tab.DragStartEvent -= OnTabDragStart;
				tab.DragEndEvent -= OnTabDragEnd;
			}
		}
	}

	void Update()
	{
		if ( m_touchDown == true )
		{
			Vector3 newPosition = m_transform.localPosition;

			// move the panel by the touch movement since last frame
			float movement = (Input.mousePosition.x-m_lastTouchPosition.x)*(m_nguiWidth/Screen.width);
			newPosition.x += movement;
			m_xVelocity += movement;

			// make sure the x is only our defined offset in the forward and backwards
			newPosition.x = Mathf.Clamp( 
				newPosition.x, 
				m_anchorOffset * m_nguiWidth + m_rightSnapOffset,
				m_leftSnapOffset );

			// The clamp above keeps a drag between the closed position and the open position.
			transform.localPosition = newPosition;

			// save our last touch position for next frame
			m_lastTouchPosition = Input.mousePosition;
		}

		m_xVelocity = Mathf.MoveTowards( m_xVelocity, 0.0f, m_swipeVelocityDampening*Time.deltaTime );
	}

	/// <summary>
	/// Moves to the closed position, not the open one. Does nothing while already open.
	/// </summary>
	public void Show()
	{
		// only show if its currently not open
		if ( m_open == false )
		{
			gameObject.SetActive( true );
			Close( false );
		}
	}
	
	/// <summary>
	/// Activates the object first so the spring can run.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive( true );
		Close( true );
	}	

	public void Open()
	{
		gameObject.SetActive( true );

		// enable our child if it isn't open
		if ( m_disableChild != null )
		{
			m_disableChild.SetActive( true );
		}

		m_open = true;
		m_hidden = false;
		m_ignoreInput = false;

		// The open target is m_leftSnapOffset itself, with no anchor term.
		m_spring.target.x = 0.0f + m_leftSnapOffset;
		m_spring.target.z = m_transform.localPosition.z; // fix the depth during transit

		m_spring.enabled = true;
		m_xVelocity = 0.0f;

		if ( AboutToOpenEvent != null )
		{
			AboutToOpenEvent(this);
		}
	}
	
	// true if completely hidden
	public void Close( bool hide )
	{
		m_open = false;
		m_hidden = hide;
		m_ignoreInput = hide;

		// Hiding uses m_disappearOffset and also sets m_ignoreInput. Tabs are then ignored until
		// Open clears it or Close(false) is called.
		m_spring.target.x = m_anchorOffset * m_nguiWidth + ((hide) ? m_disappearOffset : m_rightSnapOffset);
		m_spring.target.z = m_transform.localPosition.z; // fix the depth during transit

		m_spring.enabled = true;
		m_xVelocity = 0.0f;

		if ( hide == true )
		{
			if ( AboutToHideEvent != null )
			{
				AboutToHideEvent(this);
			}
		}
		else
		{
			if ( AboutToCloseEvent != null )
			{
				AboutToCloseEvent(this);
			}
		}
	}	

	public void BindTabs( UIPulloutTab tab )
	{
		UIPulloutTab[] tabs = new UIPulloutTab[] { tab };
		BindTabs( tabs );
	}

	/// <summary>
	/// Appends to m_tabs. A tab passed twice gets subscribed twice. When inactive, binding waits
	/// for OnEnable.
	/// </summary>
	public void BindTabs( UIPulloutTab[] tabs )
	{
		// save our old length for later
		int olderLength = m_tabs.Length;

		// create space for all the new tabs
		System.Array.Resize <UIPulloutTab>( ref m_tabs, m_tabs.Length+tabs.Length );

		// if we are already enabled, we must bound our tabs, otherwise it will happen in OnEnable
		for ( int i = 0; i < tabs.Length; ++i )
		{
			m_tabs[olderLength + i] = tabs[i];
			if ( enabled && gameObject.activeInHierarchy )
			{
				m_tabs[olderLength + i].ClickEvent += OnTabClick;
				if ( m_enableDrag == true )
				{
					m_tabs[olderLength + i].DragStartEvent += OnTabDragStart;
					m_tabs[olderLength + i].DragEndEvent += OnTabDragEnd;
				}
			}
		}
	}

	/// <summary>
	/// Unsubscribes but keeps the tabs in m_tabs, so a later OnEnable binds them again. -1 means
	/// all tabs, and an out-of-range index releases none.
	/// </summary>
	public void ReleaseTabs( int desiredIndex = -1 )
	{
		for ( int i = 0; i < m_tabs.Length; ++i )
		{
			if ( desiredIndex >= 0 && desiredIndex != i )
			{
				continue;
			}

			m_tabs[i].ClickEvent -= OnTabClick;
			if ( m_enableDrag == true )
			{
				m_tabs[i].DragStartEvent -= OnTabDragStart;
				m_tabs[i].DragEndEvent -= OnTabDragEnd;
			}
		}
	}

	// our event for dragging
	private void OnTabDragStart( UIPulloutTab sender )
	{
		if ( m_ignoreInput == true )
		{
			return;
		}

		m_touchDown = true;
		m_lastTouchPosition = Input.mousePosition;

		// enable our child if it isn't open
		if ( m_disableChild != null )
		{
			// Shows the child at drag start so the content is visible while pulling out.
			m_disableChild.SetActive( true );
		}
	}

	private void OnTabDragEnd( UIPulloutTab sender )
	{
		if ( m_ignoreInput == true )
		{
			return;
		}

		m_touchDown = false;

		// With m_ignoreDragRelease the panel stays where it was dragged, with no snap.
		if ( m_ignoreDragRelease == true )
		{
			return;
		}

		// A fast swipe decides by direction alone. Negative closes and positive opens.
		if ( Mathf.Abs(m_xVelocity) > m_swipeVelThreshold )
		{
			if ( m_xVelocity < 0.0f )
			{
				Close( false );
			}
			else
			{
				Open();
			}
		}
		else
		{
			// see where the panel has moved to
			float ratio = sender.transform.parent.localPosition.x / (m_anchorOffset * m_nguiWidth + m_rightSnapOffset);

			// a quick tap toggles the panel
			if ( sender.DownTime < 0.2f )
			{
				// A press shorter than 0.2 s toggles, whatever the position.
				if ( m_open == false )
				{
					Open();
				}
				else
				{
					Close( false );
				}
			}		
			// close the panel
			else if ( ratio > 0.5f )
			{
				// ratio compares the tab parent's x with the closed x. Past halfway toward closed
				// it closes, e.g. -600 / -924 = 0.65.
				Close( false );
			}
			// open the panel
			else
			{
				Open();
			}
		}
	}
	
	// our event handlers
	private void OnTabClick( UIPulloutTab sender )
	{
		if ( m_ignoreInput == true )
		{
			return;
		}

		// Click toggles only without drag. In drag mode, taps are handled in OnTabDragEnd.
		if ( m_enableDrag == false )
		{
			if ( m_open == false )
			{
				Open();
			}
			else
			{
				Close( false );
			}
		}
	}	

	/// <summary>
	/// Reports by the state at finish time. The child is disabled only after closing or hiding, so
	/// it stays visible during the transit.
	/// </summary>
	private void OnSpringFinished( SpringPosition sender )
	{
		if ( m_open == true )
		{
			if ( DidOpenEvent != null )
			{
				DidOpenEvent(this);
			}
		}
		else
		{
			if ( m_hidden == true )
			{
				if ( DidHideEvent != null )
				{
					DidHideEvent(this);
				}
			}
			else
			{
				if ( DidCloseEvent != null )
				{
					DidCloseEvent(this);
				}
			}

			// disable our child if it isn't open
			if ( m_disableChild != null )
			{
				m_disableChild.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Fixed keeps the offsets as set. The dynamic methods shift them by the NGUI width in Awake.
	/// </summary>
	private enum LeftSnapMethod
	{
		DynamicPositive = 0,
		DynamicNegative,
		Fixed
	}
}
