/*
 * Trigger volume that, when a collider on the LocalCars layer enters, finds the scene's RaceHUD
 * and shows the KERS helper, the steering helper, or both, as flagged in the inspector.
 */
using UnityEngine;

public class TutorialHUDTrigger : MonoBehaviour 
{
    [SerializeField]
    private bool    m_showKers;
    [SerializeField]
    private bool    m_showSteering;
    
    private int     m_carLayerIndex;

    private void Awake()
    {
        // NameToLayer returns -1 for an unknown layer, and then nothing ever matches.
        m_carLayerIndex = LayerMask.NameToLayer( "LocalCars" );
    }
    
    private void OnTriggerEnter( Collider other )
    {
        if( other.gameObject.layer == m_carLayerIndex )
        {
            // Searched on every entry; nothing happens when no RaceHUD exists.
            RaceHUD raceHUD = FindObjectOfType( typeof( RaceHUD ) ) as RaceHUD;
            if( raceHUD != null )
            {
                if( m_showKers )
                {
                    raceHUD.ShowKERSHelper();
                }
                if( m_showSteering )
                {
                    raceHUD.ShowSteerHelper();
                }
            }
        }
    }
}
