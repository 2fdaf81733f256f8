using UnityEngine;
using System.Collections.Generic;

// This script allows a set of Classes that implement ITransitionInterface allow them to share
// a register method to hook their transitions into a modal.
public class ModalTransitionBroadcaster : MonoBehaviour, ITransitionInterface 
{
  [SerializeField] private MonoBehaviour[] m_transitionObjects; 
  [SerializeField] private bool m_registerOnTransition = true;
  [SerializeField] private bool m_registerOffTransition = true;

  private List<ITransitionInterface> m_transitionInterfaces = new List<ITransitionInterface>();

  void Awake()
  {
      // Entries that do not implement ITransitionInterface are skipped without warning.
      foreach( MonoBehaviour mb in m_transitionObjects )
      {
          if( mb is ITransitionInterface )
          {
              m_transitionInterfaces.Add( mb as ITransitionInterface );
          }
      }
  }
  
  /// <summary>
  /// The modal is given this broadcaster, not the individual objects, so one interface fans out to
  /// all of them.
  /// </summary>
  private void BindModalInstance( IScreenModalInstance screenModal ) 
  {
      if( m_registerOnTransition )
      {
          screenModal.TransitionOnInterface = this;
      }
      
      if( m_registerOffTransition )
      {
          screenModal.TransitionOffInterface = this;
      }
      
  }
  
  public void BeginTransition()
  {
      foreach( ITransitionInterface i in m_transitionInterfaces )
      {
          i.BeginTransition();
      }
  }
  
  //  A modal can implement transitions and notify that processing is complete
  //  through this method.
  public bool IsDone()
  {
      // Done only when every registered transition reports done. With none registered, this is
      // true at once.
      for( int i = 0; i < m_transitionInterfaces.Count; ++i )
      {
          if( m_transitionInterfaces[i].IsDone() == false )
          {
              return false;
          }
      }
      return true;
  }
}
