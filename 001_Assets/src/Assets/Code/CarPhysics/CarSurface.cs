/*
 * Keeps a serialized list of per-surface drag and grip settings and, in Awake, indexes it by the
 * name of each entry's SurfaceType object so GetSurface can find settings by string. Names with no
 * entry get one shared default whose type is null, drag is 0 and grip ratios are 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarSurface : MonoBehaviour 
{
    [System.Serializable]
    public class Surface
    {
        public SurfaceType    m_type;
		public float		  m_dragFactorPerWheel;
        public float          m_gripRatioSide_front       = 1.0f;
        public float          m_gripRatioFwd_rear         = 1.0f;
        public float          m_gripRatioSide_rear        = 1.0f;
    };

	public float 		m_MinimumEffectDrag					= 0.55f;
	public float 		m_MinimumEffectGrip					= 0.1f;

    [SerializeField]    
    private     List< Surface >             m_surfaces      = new List< Surface >();

    private Surface             m_nullSurface   = new Surface();

    private Dictionary< string, Surface >    m_surfaceDict = new Dictionary< string, Surface >();

    void Awake()
    {
        for (int i = 0; i < m_surfaces.Count; i++)
        {
            // If two entries share a type name, the later entry replaces the earlier one. Lookups
            // made before Awake find nothing and return the default.
            m_surfaceDict[ m_surfaces[i].m_type.name ] = m_surfaces[i];
        }
    }
    
    public Surface GetSurface( string surface )
    {
        Surface foundSurface;

        if (m_surfaceDict.TryGetValue( surface, out foundSurface ))
        {
            return foundSurface;
        }

        // The same default instance is returned for every unmatched name.
        return m_nullSurface;
    }

    public List< Surface > GetSurfaces()
    {
        return m_surfaces;
    }
}
