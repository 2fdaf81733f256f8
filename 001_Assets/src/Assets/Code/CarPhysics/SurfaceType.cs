/*
 * Scene component describing one surface: its Fabric audio ID and a Priority, where lower wins
 * when several surfaces are under a car. SurfaceEnumID maps the GameObject's name to a SurfaceID
 * on first access and caches the result, whether or not the name matched.
 */
using UnityEngine;
using System;


public class SurfaceType : MonoBehaviour 
{
    [SerializeField]
    private Material m_material;

    [SerializeField]
    public int FabricAudioID;

    [SerializeField]
    public int Priority;

    public enum SurfaceID
    {
        Wall_Surface,
        Tarmac_Surface,
        TarmacRunOff_Surface,
        RumbleStrip_Surface,
        RumbleStripDeep_Surface,
        Grass_Surface,
        GrassDeep_Surface,
        Sand_Surface,
        SandDeep_Surface,
        Gravel_Surface,
        GravelDeep_Surface,
        Penalty_Surface,
        Air,
        Air_Surface,
    };

    /// <summary>
    /// Set on both success and failure, so the parse and any error log happen only once per
    /// instance.
    /// </summary>
    private bool        m_surfaceEnumIDAssigned = false;
    private SurfaceID   m_surfaceEnumID = SurfaceID.Air;

    public SurfaceID SurfaceEnumID
    {
        get
        {
            if( !m_surfaceEnumIDAssigned )
            {
                try
                {
                    // Matching ignores case, so an object named "grass_surface" maps to
                    // Grass_Surface.
                    m_surfaceEnumID = (SurfaceID) Enum.Parse( typeof( SurfaceID ), this.name, true );
                    m_surfaceEnumIDAssigned = true;
                }
                catch( Exception ex )
                {
                    // Unrecognised surface names fall back to tarmac.
                    m_surfaceEnumID = SurfaceID.Tarmac_Surface;
                    m_surfaceEnumIDAssigned = true;

                    // Logged after the fallback is stored, so the property still returns a usable
                    // value.
                    DebugUtils.LogError( ex.Message );
                }
            }

            return m_surfaceEnumID;
        }
    }
}
