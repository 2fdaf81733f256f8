/*
 * Runs the quest state machine each frame once Google Play data has been synchronised. Registered
 * data sources flag when their data changed. Update then tests the triggers of Inactive quests and
 * the requirements of Active quests whose types those sources registered, applies the state
 * changes and grants rewards for newly completed quests. It also saves per-quest user data through
 * StorageInterface and reports progress to the social platform, retrying unreported quests on
 * later frames. The manager registers itself for the quest-completion trigger and requirement
 * types, so a change in one frame lets dependent quests react in the next.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class QuestManager : MonoBehaviour, IQuestProgressDataSource, IQuestDataSource
{
	/// <summary>
	/// Prefix of each storage key: a quest's data is saved under this prefix followed by its GUID.
	/// </summary>
	[SerializeField]
	private string							m_questKeyPrefix              = "QuestManager/UserData_";
	/// <summary>
	/// Set only by SynchronizeToGooglePlayGameServices while signed in; until then Update returns
	/// at once.
	/// </summary>
	private bool							m_synced;
	public bool Synced {
		get {
			return m_synced;
		}
	}

    [SerializeField]
    private Quest[]                            m_questList;    
    
    /// <summary>
    /// Must be assigned before Start for stored data to be restored; while it is null, nothing is
    /// loaded or saved.
    /// </summary>
    public IKeyStorageInterface StorageInterface;
    
    private List<IQuestDataSource>                                          m_dataSources                  = new List<IQuestDataSource>();
    /// <summary>
    /// Per data source, the trigger types (and in the next map the requirement types) it feeds, as
    /// filled by RegisterDataSource.
    /// </summary>
    private Dictionary<IQuestDataSource, List<Type>>                        m_dataSourceToTriggerMap       = new Dictionary<IQuestDataSource, List<Type>>();
    private Dictionary<IQuestDataSource, List<Type>>                        m_dataSourceToRequirementMap   = new Dictionary<IQuestDataSource, List<Type>>(); 
    /// <summary>
    /// Every quest's triggers (and in the next map its requirements), grouped by exact runtime
    /// type. A data source must register the concrete type, because a base type finds no entry
    /// here.
    /// </summary>
    private Dictionary<Type, List<QuestTrigger>>                            m_triggers                     = new Dictionary<Type, List<QuestTrigger>>();
    private Dictionary<Type, List<QuestCompletionRequirement>>              m_completionRequirements       = new Dictionary<Type, List<QuestCompletionRequirement>>();
    private Dictionary<string, UserQuest>                                   m_userQuests                   = new Dictionary<string, UserQuest>();
    private Dictionary<string, Quest>                                       m_questIndex                   = new Dictionary<string, Quest>();
    /// <summary>
    /// Keyed by Google Play achievement ID rather than by quest GUID, so synchronisation can match
    /// incoming achievement metadata directly.
    /// </summary>
    private Dictionary<string, Quest>                                       m_achievementsIndex                   = new Dictionary<string, Quest>();

    /// <summary>
    /// Shared placeholder returned for quests with no user data yet. It must never be modified,
    /// which is why the trigger pass swaps in a real UserQuest before marking an element complete.
    /// </summary>
    private UserQuest                                                       m_emptyUserQuest               = new UserQuest();
    /// <summary>
    /// Per-frame scratch sets, cleared at the end of every Update. Because they are sets, a quest
    /// hit by several elements is processed once.
    /// </summary>
    private HashSet<UserQuest>                                              m_possiblyTriggeredQuestSet    = new HashSet<UserQuest>();
    private HashSet<UserQuest>                                              m_possiblyCompletedQuestSet    = new HashSet<UserQuest>();
    /// <summary>
    /// Quests whose progress is not yet Reported; this list is kept across frames and retried until
    /// reporting succeeds.
    /// </summary>
    private List<UserQuest>                                                 m_currentlyUpdatingQuestList   = new List<UserQuest>();
    
    private StringBuilder                                                   m_sb                           = new StringBuilder();
    
    /// <summary>
    /// Called for every data source after the requirement pass. Update overwrites m_hasUpdated at
    /// the end of the frame, so the value the next frame sees is whether any quest actually changed
    /// state.
    /// </summary>
    void IQuestDataSource.ClearPerFrameData()
    {
        m_hasUpdated = false;
    }
    
    bool IQuestDataSource.HasUpdated
    {
        get
        {
            return m_hasUpdated;
        }
    }

	/// <summary>
	/// A quest with no user data reports the shared placeholder's state.
	/// </summary>
	Quest.QuestState IQuestProgressDataSource.GetQuestState(Quest quest) {
		return GetUserDataForQuest(quest.UniqueID).State;
	}

    private void Start()
    {
        // Registering this manager for these two types lets quests depend on other quests' state,
        // driven by m_hasUpdated.
        RegisterDataSource(this, 
            new Type[]{typeof(QuestCompleteQuestRequirement), typeof(QuestCompleteQuestTrigger)});
        BuildQuestCache();

        // Restoring after the cache is built applies stored data onto entries that BuildQuestCache
        // may already have created.
        RestoreQuestUserData();
    }

	private bool m_hasUpdated;
    private void Update()
    {
		if (!m_synced) { return; }

		bool hasActuallyUpdated = false;
		bool hasUpdatedEv = false;

        // gather update data from all data sources and evaluate triggers
        for (int i = 0; i < m_dataSources.Count; ++i)
        {            
            if (m_dataSources[i].HasUpdated)
            {
                hasUpdatedEv = true;
                UpdateDataSourceTriggers(m_dataSources[i], ref m_possiblyTriggeredQuestSet);
            }
        }

        // execute all triggered quests
        if (m_possiblyTriggeredQuestSet.Count > 0)
        {
            foreach (UserQuest uq in m_possiblyTriggeredQuestSet)
            {
                // The |= operator always evaluates the call, so every candidate quest is updated
                // even after one has already reported a change.
                hasActuallyUpdated |= uq.CheckTriggersAndUpdate(m_questIndex[uq.QuestID]);
            }            
        }


        // only update requirements from updated data sources to detect any changed quest states, and run completed quests
        for (int i = 0; i < m_dataSources.Count; ++i)
        {                        
            if (m_dataSources[i].HasUpdated)
            {
                hasUpdatedEv = true;
                UpdateDataSourceRequirements(m_dataSources[i], ref m_possiblyTriggeredQuestSet, ref m_possiblyCompletedQuestSet);
            }            
            // Clearing happens only after both passes have read HasUpdated; clearing earlier would
            // hide the change from the requirement pass.
            m_dataSources[i].ClearPerFrameData();
        }

        if (m_possiblyCompletedQuestSet.Count > 0)
        {
            foreach (UserQuest uq in m_possiblyCompletedQuestSet)
            {
                // Rewards are granted only on the frame CheckRequirementsAndUpdate reports a
                // change for this quest.
                if (uq.CheckRequirementsAndUpdate(m_questIndex[uq.QuestID]))
                {
                    hasActuallyUpdated = true;
                    AwardRewards(m_questIndex[uq.QuestID],uq);
                }
            }            
        }


        // Clear non async quests.
        if ( (m_currentlyUpdatingQuestList.Count > 0) && m_synced && (Application.internetReachability != NetworkReachability.NotReachable) && PlayGameServices.isSignedIn())
        {
            // Retries quests left unreported on earlier frames, but only while online and signed
            // in to Play Games.
            bool willBeClearing = false;
            for ( int i = 0 ; i < m_currentlyUpdatingQuestList.Count ; ++i ) {
                if (Debug.isDebugBuild) {
                    Debug.Log ("uq.ReportToSocialPlatform(m_questIndex[uq.QuestID]);   2");
                }	
                UserQuest uq = m_currentlyUpdatingQuestList[i];
                uq.ReportToSocialPlatform( m_questIndex[uq.QuestID] );
                // Checked after reporting, so a quest that became Reported just now is removed in
                // this same frame.
                willBeClearing |= s_clearNonAsyncUQs(uq);
            }
            if ( willBeClearing ){ m_currentlyUpdatingQuestList.RemoveAll(s_clearNonAsyncUQs); }
        }

        // Any data source change saves and reports every known quest, not only those that changed.
        // Quests still not Reported are queued and retried by the block above on later frames.
        if ( hasUpdatedEv ) { 
            foreach ( UserQuest uq in m_userQuests.Values ) {                
                SaveUserQuestData(uq);       
                if (Debug.isDebugBuild) {
                    Debug.Log ("uq.ReportToSocialPlatform(m_questIndex[uq.QuestID]);   1");
                }
                uq.ReportToSocialPlatform(m_questIndex[uq.QuestID]);
                if ((uq.ReportedState != UserQuest.ProgressReportedState.Reported) && !m_currentlyUpdatingQuestList.Contains(uq)){
                    m_currentlyUpdatingQuestList.Add(uq);
                }
            }
        }

		// Becomes this manager's HasUpdated for the next frame. That frame then runs the
		// completion-based triggers and requirements of quests depending on the ones that changed
		// now.
		m_hasUpdated = hasActuallyUpdated;
        m_possiblyTriggeredQuestSet.Clear();
        m_possiblyCompletedQuestSet.Clear();
    }

    /// <summary>
    /// Shared by the per-quest check and by RemoveAll, so both use the same notion of done.
    /// </summary>
    private System.Predicate<UserQuest> s_clearNonAsyncUQs = delegate(UserQuest uq) { return uq.ReportedState == UserQuest.ProgressReportedState.Reported; };

    /// <summary>
    /// Asserts that the source is new, then keeps only types strictly derived from QuestTrigger or
    /// QuestCompletionRequirement and silently drops others. A map entry is written only when its
    /// list is non-empty; this manager's own call yields one trigger type and one requirement type.
    /// </summary>
    public void RegisterDataSource(IQuestDataSource source, params Type[] types)
    {
        DebugUtils.Assert( !m_dataSources.Contains(source), "Attempting to register a data source that is already registered! Type: {0}", source.GetType());
        
        m_dataSources.Add(source);                        
        
        List<Type> triggerList      = new List<Type>();
        List<Type> requirementList  = new List<Type>();
        
        foreach(Type t in types)
        {
            if (t.IsSubclassOf(typeof(QuestTrigger)))
                triggerList.Add(t);
                        
            if (t.IsSubclassOf(typeof(QuestCompletionRequirement)))
                requirementList.Add(t);            
        }
        
        if (triggerList.Count > 0)
            m_dataSourceToTriggerMap[source] = triggerList;
        
        if (requirementList.Count > 0)
            m_dataSourceToRequirementMap[source] = requirementList;
    }        
    
    public IConstUserQuest GetUserQuest(Quest quest)
    {
        return GetUserDataForQuest(quest.UniqueID);
    }
    
    public IConstUserQuest GetUserQuest(string questID)
    {
        return GetUserDataForQuest(questID);
    }
    
    /// <summary>
    /// For each trigger type the source feeds, tests every trigger of that type across all quests.
    /// A trigger fires only while its quest is Inactive and that element is not already Complete.
    /// Firing marks the element complete and adds the quest to updatedQuests for
    /// CheckTriggersAndUpdate.
    /// </summary>
    private void UpdateDataSourceTriggers(IQuestDataSource source, ref HashSet<UserQuest> updatedQuests)
    {
        List<Type> triggerTypes;
        if (m_dataSourceToTriggerMap.TryGetValue(source, out triggerTypes))
        {
            for (int i = 0; i < triggerTypes.Count; ++i)
            {
                List<QuestTrigger> triggerList;
                if (m_triggers.TryGetValue(triggerTypes[i], out triggerList))
                {
                    for (int j = 0; j < triggerList.Count; ++j)
                    {
                        QuestTrigger    trigger = triggerList[j];
                        UserQuest       uQuest  = GetUserDataForQuest(trigger.OwningQuest.UniqueID);

                        // have we activated this quest? If not, test for the trigger for this quest...
                        if (IsQuestInactiveAndTriggerDone(uQuest, source, trigger))
                        {
                            // if we've got an empty UserQuest then update the cache
                            if (uQuest == m_emptyUserQuest)
                            {
                                uQuest = new UserQuest(trigger.OwningQuest.UniqueID);
                                m_userQuests[trigger.OwningQuest.UniqueID] = uQuest;
                            }

                            uQuest.SetElementComplete(trigger.ElementID);
                            updatedQuests.Add(uQuest);
                        }
                    }
                }
            }
        }
    }
    
    private void UpdateDataSourceRequirements(IQuestDataSource source, ref HashSet<UserQuest> possiblyTriggeredQuests, ref HashSet<UserQuest> possiblyCompletedQuestSet)
    {
        List<Type> requirementTypes;
        if (m_dataSourceToRequirementMap.TryGetValue(source, out requirementTypes))
        {
            for (int i = 0; i < requirementTypes.Count; ++i)
            {
                List<QuestCompletionRequirement> requirementList;
                if (m_completionRequirements.TryGetValue(requirementTypes[i], out requirementList))
                {
                    for (int j = 0; j < requirementList.Count; ++j)
                    {
                        QuestCompletionRequirement  requirement = requirementList[j];
                        // we want to create the userdata here because it makes the following things easier
                        // for example, keeping track of timed quests
                        UserQuest                   uQuest      = GetUpdateableUserDataForQuest(requirement.OwningQuest.UniqueID);

                        // don't check quests that were activated this frame (at the time of writing, elapsed quests
                        // need to fire at least one Update before they can be completed)
                        if (m_possiblyTriggeredQuestSet.Contains(uQuest) && !requirement.GetCanUpdateOnActivationFrame())
                            continue;                        

                        if (IsQuestActiveAndRequirementDone(uQuest, source, requirement))
                        {
                            uQuest.SetElementComplete(requirement.ElementID);                            
                            possiblyCompletedQuestSet.Add(uQuest);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Read-only lookup: an unknown ID gets the shared placeholder, so callers must not modify the
    /// result.
    /// </summary>
    private UserQuest GetUserDataForQuest(string uniqueID)
    {
        UserQuest foundData;
        if (!m_userQuests.TryGetValue(uniqueID, out foundData))
            foundData = m_emptyUserQuest;
        
        return foundData;
    }
    
    /// <summary>
    /// Creating lookup: an unknown ID gets a new UserQuest, which is stored in m_userQuests.
    /// </summary>
    private UserQuest GetUpdateableUserDataForQuest(string uniqueID)
    {
        UserQuest foundData;
        if (!m_userQuests.TryGetValue(uniqueID, out foundData))
        {
            foundData = new UserQuest(uniqueID);
            m_userQuests[uniqueID] = foundData;
        }
        
        return foundData;
    }
    
    /// <summary>
    /// The cheap state checks run first, so GetCompleted is only called for untriggered elements of
    /// Inactive quests.
    /// </summary>
    private static bool IsQuestInactiveAndTriggerDone(IConstUserQuest userData, IQuestDataSource dataSource, QuestTrigger trigger)
    {
        return userData.State == Quest.QuestState.Inactive && 
               userData.GetElementState(trigger.ElementID) != Quest.QuestState.Complete && 
               trigger.GetCompleted(dataSource, userData);
    }
    
    private static bool IsQuestActiveAndRequirementDone(UserQuest userData, IQuestDataSource dataSource, QuestCompletionRequirement requirement)
    {
        if (userData.State == Quest.QuestState.Active)
        {            
            // Progress is updated on every pass while the quest is Active, even for an element
            // already complete, and before GetCompleted so completion sees the latest progress.
            requirement.UpdateQuestProgress(dataSource, userData);            
            return userData.GetElementState(requirement.ElementID) != Quest.QuestState.Complete && requirement.GetCompleted(dataSource, userData);
        }
        
        return false;
    }
    
    private void AwardRewards(Quest quest, UserQuest userData)
    {
        for (int i = 0; i < quest.Rewards.Count; ++i)
            quest.Rewards[i].GrantRewards(userData);
    }
    
    
    /// <summary>
    /// Indexes each quest by GUID (a repeated GUID overwrites the earlier quest) and files its
    /// triggers and requirements by runtime type. It immediately runs the trigger check for quests
    /// with no triggers and the requirement check for quests with no requirements. Both checks run
    /// in one call for a quest with neither, and any change sets m_hasUpdated.
    /// </summary>
    private void BuildQuestCache()
    {
        for (int i = 0; i < m_questList.Length; ++i)
        {
            Quest       quest       = m_questList[i];
            
            m_questIndex[quest.UniqueID] = quest;
            // A quest whose achievement key has no Google Play entry is filed under string.Empty.
            if ( !string.IsNullOrEmpty(quest.m_achievementID) ) { m_achievementsIndex [Quest.GetAchievementIdForGoogle(quest.m_achievementID)] = quest; }
			for (int j = 0; j < quest.Triggers.Count; ++j)
            {
                QuestTrigger question = quest.Triggers[j];
                List<QuestTrigger> triggerList;
                if (!m_triggers.TryGetValue(question.GetType(), out triggerList))
                {
                    triggerList = new List<QuestTrigger>();
                    m_triggers[question.GetType()] = triggerList;
                }
                
                triggerList.Add(question);
            }

            UserQuest userData;
            if (quest.Triggers.Count == 0)
            {
                if (!m_userQuests.TryGetValue(quest.UniqueID, out userData))
                {
                    userData = new UserQuest(quest.UniqueID);
                    m_userQuests.Add(quest.UniqueID, userData);
                }

                m_hasUpdated |= userData.CheckTriggersAndUpdate(quest);
            }
            
            for (int j = 0; j < quest.CompletionRequirements.Count; ++j)
            {
                QuestCompletionRequirement requirement =  quest.CompletionRequirements[j];
                List<QuestCompletionRequirement> requirementList;
                if (!m_completionRequirements.TryGetValue(requirement.GetType(), out requirementList))
                {
                    requirementList = new List<QuestCompletionRequirement>();
                    m_completionRequirements[requirement.GetType()] = requirementList;
                }
                
                requirementList.Add(requirement);
            }
            
            if (quest.CompletionRequirements.Count == 0)
            {
                if (!m_userQuests.TryGetValue(quest.UniqueID, out userData))
                {
                    userData = new UserQuest(quest.UniqueID);
                    m_userQuests.Add(quest.UniqueID, userData);
                }
                m_hasUpdated |= userData.CheckRequirementsAndUpdate(quest);
            }
        }
    }        
    
    public void StoreQuestUserData()
    {
        if (StorageInterface != null)
        {
            foreach(UserQuest uq in m_userQuests.Values)
            {
                SaveUserQuestData(uq);
            }
        }
    }

    private void SaveUserQuestData(UserQuest uq)
    {
        if (StorageInterface != null)
        {
            // The builder is reused, and resetting its length discards the previous quest's data.
            // Empty output writes nothing, leaving any earlier stored value in place.
            m_sb.Length = 0;
            uq.StoreUserData(m_sb);
            if ( m_sb.Length > 0 ) { StorageInterface.SetString(m_questKeyPrefix + uq.QuestID, m_sb.ToString()); }
        }
    }
    /// <summary>
    /// Loads only quests in m_questList that have a stored key. New entries are created with the
    /// parameterless UserQuest constructor and then filled by RestoreUserData.
    /// </summary>
    public void RestoreQuestUserData()
    {
        if (StorageInterface != null)
        {
            for (int i = 0; i < m_questList.Length; ++i)
            {
                string key = m_questKeyPrefix + m_questList[i].UniqueID;
                if (StorageInterface.HasKey(key))
                {
                    string serializedData = StorageInterface.GetString(key,string.Empty);
                    
                    UserQuest foundData;
                    if (!m_userQuests.TryGetValue(m_questList[i].UniqueID, out foundData))
                    {
                        foundData = new UserQuest();
                        m_userQuests.Add(m_questList[i].UniqueID, foundData);
                    }            
                    
                    foundData.RestoreUserData(serializedData);                    
                }
            }
        }
    }

	/// <summary>
	/// Does nothing when not signed in. Achievement IDs missing from m_achievementsIndex are
	/// ignored; matched quests get user data if needed, are flagged ValidAchievement and are
	/// synced. m_hasUpdated is set so the next Update re-runs the completion-based checks, and
	/// m_synced lets Update run.
	/// </summary>
	public void SynchronizeToGooglePlayGameServices(System.Collections.Generic.List<GPGAchievementMetadata> achievements) {
		if (PlayGameServices.isSignedIn()){

			m_synced = false;
			for ( int i = 0 ; i < achievements.Count ; ++i ) {
				Quest temp;
				if ( m_achievementsIndex.TryGetValue(achievements[i].achievementId,out temp)){
					UserQuest uq;
					if (!m_userQuests.TryGetValue( temp.UniqueID,out uq)){
						uq = new UserQuest(temp.UniqueID);
						m_userQuests.Add(temp.UniqueID, uq);
					}	
                    uq.ValidAchievement = true;
                    uq.SyncWithSocialPlatform(achievements[i],temp);
				}
			}
			m_hasUpdated = true;
			m_synced = true;
		}
	}

    public void SynchronizeToSocialPlatform() {
    }
}
