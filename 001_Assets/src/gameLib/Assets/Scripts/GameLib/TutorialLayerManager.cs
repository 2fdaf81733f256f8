/*
 * Shows one tutorial layer at a time, in a left-handed or right-handed variant chosen from the
 * user profile. Triggers report entrance and exit; an entrance followed by an exit advances the
 * layer. An exit followed by an entrance sets a flag that swallows the next exit.
 */
using UnityEngine;

public class TutorialLayerManager : MonoBehaviour 
{
    [SerializeField]
    private GameObject[]    m_leftRoots;
    [SerializeField]
    private GameObject[]    m_rightRoots;

    private bool    m_leftHanded;
    private bool    m_ignoreTrigger;
    private bool    m_triggeredEntrance;
    private bool    m_triggeredExit;

    /// <summary>
    /// -1 shows no layer until Reset or NextLayer runs.
    /// </summary>
    private int     m_lapIndex = -1;

    private void Start()
    {
        m_leftHanded = UserProfile.IsLeftHanded;
    }
    
    private void Update()
    {
        // Indexes with m_lapIndex, so NextLayer must have run at least once before the handedness
        // changes.
        if( m_leftHanded != UserProfile.IsLeftHanded )
        {
            m_leftHanded = UserProfile.IsLeftHanded;
            m_leftRoots[ m_lapIndex ].SetActive( m_leftHanded );
            m_rightRoots[ m_lapIndex ].SetActive( !m_leftHanded );
        }
    }
    
    public void NextLayer()
    {
        // Capped at 2, so at most three layers are used; both arrays need at least m_lapIndex + 1
        // entries.
        if( m_lapIndex < 2 )
        {
            m_lapIndex++;
            for( int layerIndex = 0; layerIndex < m_leftRoots.Length; layerIndex++ )
            {
                m_leftRoots[ layerIndex ].SetActive( ( layerIndex == m_lapIndex ) && m_leftHanded );
                m_rightRoots[ layerIndex ].SetActive( ( layerIndex == m_lapIndex ) && !m_leftHanded );
            }
        }
    }
    
    public void Reset()
    {
        m_lapIndex = -1;
        NextLayer();
    }
    
    public void OnEntranceTriggered()
    {
        // An exit seen before this entrance pairs with it, and the next exit is ignored instead of
        // advancing.
        if( m_triggeredExit )
        {
            m_ignoreTrigger = true;
            m_triggeredExit = false;
        }
        else
        {
            m_triggeredEntrance = true;
        }
    }
    
    public void OnExitTriggered()
    {
        if( m_ignoreTrigger )
        {
            m_ignoreTrigger = false;
            return;
        }
        
        m_triggeredExit = true;
        if( m_triggeredEntrance )
        {
            NextLayer();
            m_triggeredEntrance = false;
            m_triggeredExit = false;
        }
    }
}
