/*
 * Trigger volume that reports a LocalCars layer entry to its TutorialLayerManager, as an exit or
 * an entrance depending on m_exit.
 */
using UnityEngine;

public class TutorialLayerTrigger : MonoBehaviour
{
    [SerializeField]
    private TutorialLayerManager    m_manager;
    [SerializeField]
    private bool    m_exit;
    
    private int     m_carLayerIndex;
    
    private void Awake()
    {
        m_carLayerIndex = LayerMask.NameToLayer( "LocalCars" );
    }

    private void OnTriggerEnter( Collider other )
    {
        // Non-car colliders are ignored; m_manager must be assigned, or a car entry throws.
        if( other.gameObject.layer == m_carLayerIndex )
        {
            if( m_exit )
            {
                m_manager.OnExitTriggered();
            }
            else
            {
                m_manager.OnEntranceTriggered();
            }
        }
    }
}
