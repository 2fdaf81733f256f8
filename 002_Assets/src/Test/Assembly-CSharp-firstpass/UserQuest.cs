/*
 * Tracks one user's progress on a quest and keeps it in step with a Google Play Games achievement.
 * Per-element progress and state live in a dictionary keyed by element ID. The Check methods move
 * the quest from Inactive to Active to Complete by testing a Quest's Triggers and
 * CompletionRequirements against those elements. Changes set a dirty flag that StoreUserData
 * checks and clears, and RestoreUserData rebuilds the state from the stored string.
 * SyncWithSocialPlatform loads the platform's progress, and ReportToSocialPlatform sends any
 * increase, guarded by a static flag shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class UserQuest : IConstUserQuest
{
    public enum ProgressReportedState
    {
        Reported,
        Unknown,
        NotReported
    }

    private class InternalElement
    {
        public int ID;

        public Quest.QuestState State;

        public int Progress;
    }

    private string m_questID = string.Empty;
    /// <summary>
    /// The last progress known to be on the platform, in the 0–100 range used by QuestProgress; it
    /// starts at 0 until a sync or report sets it.
    /// </summary>
    private double m_reportedProgress;

    /// <summary>
    /// Static, so while one quest is reporting, every other UserQuest's ReportToSocialPlatform
    /// returns early.
    /// </summary>
    private static bool s_reportingInProgress = false;

    private Quest.QuestState m_state;
    private ProgressReportedState m_reportedState;

    /// <summary>
    /// Dirty flag: set by any change worth saving and cleared only by StoreUserData.
    /// </summary>
    private bool m_unsaved;

    private Dictionary<int, InternalElement> m_elements = new Dictionary<int, InternalElement>();


    public UserQuest()
    {
        ValidAchievement = false;
    }


    public UserQuest(string sourceID)
    {
        m_questID = sourceID;
        ValidAchievement = false;
    }


    public string QuestID
    {
        get { return m_questID; }
    }


    public Quest.QuestState State
    {
        get { return m_state; }

        private set { m_state = value; }
    }


    public ProgressReportedState ReportedState
    {
        get { return m_reportedState; }
    }

    /// <summary>
    /// Both constructors set this to false, and ReportToSocialPlatform does nothing until it is set
    /// to true.
    /// </summary>
    public bool ValidAchievement
    {
        get;set;
    }



    /// <summary>
    /// An unknown element is created as Active before the increase is added. A negative increase
    /// lowers progress, and a zero increase may create the entry but marks nothing unsaved or
    /// unreported.
    /// </summary>
    public void AddElementProgress(int elementID, int increase)
    {
        InternalElement element;
        if (!m_elements.TryGetValue(elementID, out element))
        {
            element = new InternalElement();
            element.ID = elementID;
            element.State = Quest.QuestState.Active;
            m_elements[elementID] = element;
        }

        element.Progress += increase;
        if (increase != 0)
        {
            m_reportedState = ProgressReportedState.NotReported;
            m_unsaved = true;
        }
    }




    public int GetElementProgress(int elementID)
    {
        InternalElement element;
        return m_elements.TryGetValue(elementID, out element) ? element.Progress : 0;
    }

    public Quest.QuestState GetElementState(int elementID)
    {
        InternalElement element;
        // Elements that have never been touched read as Inactive, and their progress reads as 0.
        return m_elements.TryGetValue(elementID, out element) ? element.State : Quest.QuestState.Inactive;
    }

    public void SetElementComplete(int elementID)
    {
        InternalElement element;
        if (!m_elements.TryGetValue(elementID, out element))
        {
            element = new InternalElement();
            element.ID = elementID;
            m_elements[elementID] = element;
        }

        // Only a real change of state marks the quest unsaved, so repeated calls do not cause
        // extra saves.
        if (element.State != Quest.QuestState.Complete)
        {
            m_unsaved = true;
        }
        element.State = Quest.QuestState.Complete;
    }

    public bool CheckTriggersAndUpdate(Quest sourceQuest)
    {
        // Fires only from Inactive. Every trigger element must exist and be Complete; an empty
        // trigger list activates the quest at once. Returns true only on the transition.
        if (State == Quest.QuestState.Inactive)
        {
            for (int index = 0; index < sourceQuest.Triggers.Count; ++index)
            {
                InternalElement element;
                if (!m_elements.TryGetValue(sourceQuest.Triggers[index].ElementID, out element) || element.State != Quest.QuestState.Complete)
                {
                    return false;
                }
            }
            State = Quest.QuestState.Active;
            return true;
        }
        return false;
    }


    public bool CheckRequirementsAndUpdate(Quest sourceQuest)
    {
        // Same pattern as the trigger check, moving Active to Complete; an empty requirement list
        // completes the quest at once.
        if (State == Quest.QuestState.Active)
        {
            int requirements = sourceQuest.CompletionRequirements.Count;
            for (int index = 0; index < requirements; ++index)
            {
                InternalElement element;
                if (!m_elements.TryGetValue(sourceQuest.CompletionRequirements[index].ElementID, out element) || element.State != Quest.QuestState.Complete)
                {
                    return false;
                }
            }

            State = Quest.QuestState.Complete;
            m_unsaved = true;

            // make sure this gets reported to the social spaces
            m_reportedState = ProgressReportedState.NotReported;

            return true;
        }
        return false;
    }


    public double QuestProgress(Quest sourceQuest)
    {
        double result = 0.0;

        // Otherwise each requirement adds an equal share. With 4 requirements where only two
        // elements exist, at 100 and 40 percent, the result is 25 + 10 = 35. Requirements with no
        // element add nothing, and an empty list returns 0 without dividing.
        if (State == Quest.QuestState.Complete)
        {
            result = 100.0;
        }
        else
        {
            int requirements = sourceQuest.CompletionRequirements.Count;
            for (int index = 0; index < requirements; ++index)
            {
                InternalElement element;
                if (m_elements.TryGetValue(sourceQuest.CompletionRequirements[index].ElementID, out element))
                {
                    result += (sourceQuest.CompletionRequirements[index].GetPercentageProgress(this) / requirements);
                }
            }
        }

        return result;
    }


    /// <summary>
    /// Writes nothing when there are no unsaved changes. Otherwise it writes e.g.
    /// "q1,Active],[5,3,Active],[" (quest ID and state, then each element's ID, progress and
    /// state), which RestoreUserData splits on "],[" with empty pieces dropped.
    /// </summary>
    public void StoreUserData(StringBuilder sb)
    {
        if (!m_unsaved)
        {
            return;
        }

        sb.AppendFormat("{0},{1}]", m_questID, State.ToString());
        foreach (InternalElement element in m_elements.Values)
        {
            sb.AppendFormat(",[{0},{2},{3}]", element.ID, string.Empty, element.Progress, element.State.ToString());
        }
        sb.Append(",[");

        m_unsaved = false;
    }

    private string[] questDataSeparator = new string[]{"],["};
    public void RestoreUserData(string archiveString)
    {
        // The first piece must hold exactly the quest ID and state, and each later piece must hold
        // ID, progress and state. Enum.Parse and int.Parse throw on bad text, and Dictionary.Add
        // throws on a repeated element ID.
        string[] fields = archiveString.Split(questDataSeparator, StringSplitOptions.RemoveEmptyEntries);

        // The restored state is treated as unconfirmed on the platform, and the dirty flag is left
        // alone because the data matches what was stored.
        m_reportedState = ProgressReportedState.NotReported;

        string[] questData = fields[0].Split(',');
        DebugUtils.Assert(questData.Length == 2, "Type parse mismatch");

        m_questID = questData[0];
        m_state = (Quest.QuestState)Enum.Parse(typeof(Quest.QuestState), questData[1]);

        m_elements = new Dictionary<int, InternalElement>();
        for (int index = 1; index < fields.Length; ++index)
        {
            string[] elementData = fields[index].Split(',');
            DebugUtils.Assert(elementData.Length == 3, "Type parse mismatch");

            InternalElement element = new InternalElement();
            element.ID = int.Parse(elementData[0]);
            element.Progress = int.Parse(elementData[1]);
            element.State = (Quest.QuestState)Enum.Parse(typeof(Quest.QuestState), elementData[2]);
            m_elements.Add(element.ID, element);
        }
    }


    public void SyncWithSocialPlatform(GPGAchievementMetadata ach, Quest sourceQuest)
    {
		if (UnityEngine.Debug.isDebugBuild)
		{
			UnityEngine.Debug.Log("devlog:SyncWithSocialPlatform");
		}           
        // Takes the platform's progress as the new baseline. At 100 or more the quest is completed
        // locally; otherwise, if local progress is ahead, the quest is flagged so the next report
        // sends the difference.
        m_reportedState = ProgressReportedState.Reported;
        m_reportedProgress = ach.progress;
		if (UnityEngine.Debug.isDebugBuild)
		{
			UnityEngine.Debug.Log("ach.progress:" + ach.progress);
		}
		if (UnityEngine.Debug.isDebugBuild)
		{
			UnityEngine.Debug.Log("ach.state:" + ach.state);
		}
        if (ach.progress >= 100.0)
        {
            if (State != Quest.QuestState.Complete)
            {
                State = Quest.QuestState.Complete;
                m_unsaved = true;
            }
        }
        else if (QuestProgress(sourceQuest) > m_reportedProgress)
        {
            m_reportedState = ProgressReportedState.NotReported;
        }
    }


    public void ReportToSocialPlatform(Quest sourceQuest)
    {
        // Runs only when the quest is flagged NotReported, the player is signed in, no report is
        // in progress anywhere, and ValidAchievement is true.
        if (m_reportedState != ProgressReportedState.NotReported || !PlayGameServices.isSignedIn() || s_reportingInProgress||!ValidAchievement)
        {
            return;
        }

        double progress = QuestProgress(sourceQuest);
        if (m_reportedProgress < progress)
        {
            // With no network the flag stays NotReported, so a later call tries again.
            if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
            {
                m_reportedState = ProgressReportedState.NotReported;
            }
            else
            {
                m_reportedState = ProgressReportedState.Unknown;
                s_reportingInProgress = true;
                PlayGameServices.setAchievementToastSettings(GPGToastPlacement.Top, 50);
                // Sends the whole-number difference: progress 62.5 over a reported 40 increments
                // by 62 - 40 = 22.
                PlayGameServices.incrementAchievement(Quest.GetAchievementIdForGoogle(sourceQuest.m_achievementID), (int)progress - (int)m_reportedProgress);
                m_reportedProgress = progress;
				if (UnityEngine.Debug.isDebugBuild)
				{
					UnityEngine.Debug.Log("DevlogAchievement:sourceQuest.m_achievementID:" + sourceQuest.m_achievementID + " GP:" + Quest.GetAchievementIdForGoogle(sourceQuest.m_achievementID));
				}                   
                // Called straight away with true, so within this same call the state goes from
                // Unknown to Reported and the static flag is cleared.
                ReportingToSocialPlatformCompleted(true);
            }
        }
        else
        {
            // Local progress is not ahead of what the platform has, so there is nothing to send.
            m_reportedState = ProgressReportedState.Reported;
        }
    }

    private void ReportingToSocialPlatformCompleted(bool result)
    {
        // Only an in-flight report, marked Unknown, is resolved here; the shared in-progress flag
        // is cleared in every case.
        if (m_reportedState == ProgressReportedState.Unknown)
        {
            m_reportedState = result ? ProgressReportedState.Reported : ProgressReportedState.NotReported;
        }
        s_reportingInProgress = false;
    }
}
