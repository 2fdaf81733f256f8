/*
 * Base component for debug objects, with a gizmo toggle and virtual inspector hooks. Default
 * inspector drawing is supplied as a delegate and is invoked only when one is set.
 */
using UnityEngine;

public class CustomizableDebugObject : MonoBehaviour 
{
	public delegate void DrawDefaultInspector();

	[SerializeField]
	private bool m_drawGizmos = false;

    public bool DrawGizmos
    {
        get { return m_drawGizmos; }
        set { m_drawGizmos = value; }
    }

	public DrawDefaultInspector DrawDefault { get; set; }
	
    protected void CallDefaultInspector()
	{
		if(DrawDefault != null)
			DrawDefault();
	}
	
	public virtual void OnInspectorEnabled() { }
	public virtual void OnInspectorDisabled() { }
	public virtual void OnDrawInspectorGUI()
	{
		CallDefaultInspector();
	}
}
