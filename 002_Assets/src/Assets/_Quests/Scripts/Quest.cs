/*
 * Holds a quest asset's serialized design data: a GUID, lists of trigger, completion-requirement
 * and reward elements, an achievement key and a next-element counter. It also keeps static tables,
 * built once per app domain, that map internal achievement and leaderboard keys to platform IDs.
 * QuestManager reads the element lists through read-only views to build its per-type indexes. It
 * calls GetAchievementIdForGoogle to key its achievement index by Google Play ID. The QuestState
 * enum defines the Inactive, Active and Complete stages that trigger and requirement evaluation
 * move a quest through.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Quest : ScriptableObject
{
    private static System.Collections.Generic.Dictionary<string, string> GameCircleLeaderboardsIds;
    /// <summary>
    /// Maps an internal achievement key to its GameCircle achievement name; it is assigned from the
    /// local table below only once that table is filled.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, string> GameCircleAchiementIds;		
    private static System.Collections.Generic.Dictionary<string, string> GooglePlayLeaderboardsIds;
    private static System.Collections.Generic.Dictionary<string, string> GooglePlayAchiementIds;

    /// <summary>
    /// Runs once, before the first static member or instance of Quest is used. Every table is
    /// filled with Dictionary.Add, so a repeated key would throw here, the type would fail to
    /// initialise, and every later use of Quest would fail too.
    /// </summary>
    static Quest(){
        GameCircleLeaderboardsIds = new System.Collections.Generic.Dictionary<string, string> ();

        System.Collections.Generic.Dictionary<string, string> GameCircleTempAchilIds = new System.Collections.Generic.Dictionary<string, string> ();
        GameCircleTempAchilIds.Add("F1_Ach_01", "Ach_01");
        GameCircleTempAchilIds.Add("F1_Ach_02", "Ach_02");
        GameCircleTempAchilIds.Add("F1_Ach_03", "Ach_03");
        GameCircleTempAchilIds.Add("F1_Ach_04", "Ach_04");
        GameCircleTempAchilIds.Add("F1_Ach_05", "Ach_05");
        GameCircleTempAchilIds.Add("F1_Ach_06", "Ach_06");
        GameCircleTempAchilIds.Add("F1_Ach_07", "Ach_07");
        GameCircleTempAchilIds.Add("F1_Ach_08", "Ach_08");
        GameCircleTempAchilIds.Add("F1_Ach_09", "Ach_09");
        GameCircleTempAchilIds.Add("F1_Ach_10", "Ach_10");
        GameCircleTempAchilIds.Add("F1_Ach_11", "Ach_11");
        GameCircleTempAchilIds.Add("F1_Ach_12", "Ach_12");
        GameCircleTempAchilIds.Add("F1_Ach_13", "Ach_13");
        GameCircleTempAchilIds.Add("F1_Ach_14", "Ach_14");
        GameCircleTempAchilIds.Add("F1_Ach_15", "Ach_15");
        GameCircleTempAchilIds.Add("F1_Ach_16", "Ach_16");
        GameCircleTempAchilIds.Add("F1_Ach_17", "Ach_17");
        GameCircleTempAchilIds.Add("F1_Ach_18", "Ach_18");
        GameCircleTempAchilIds.Add("F1_Ach_19", "Ach_19");
        GameCircleTempAchilIds.Add("F1_Ach_20", "Ach_20");
        GameCircleTempAchilIds.Add("F1_Ach_21", "Ach_21");
        GameCircleTempAchilIds.Add("F1_Ach_22", "Ach_22");
        GameCircleTempAchilIds.Add("F1_Ach_23", "Ach_23");
        GameCircleTempAchilIds.Add("F1_Ach_24", "Ach_24");
        GameCircleTempAchilIds.Add("F1_Ach_25", "Ach_25");
        GameCircleTempAchilIds.Add("F1_Ach_26", "Ach_26");
        GameCircleTempAchilIds.Add("F1_Ach_27", "Ach_27");
        // From here the keys skip numbers while the values stay consecutive: F1_Ach_33 maps to
        // Ach_28 and F1_Ach_40 to Ach_33. A key's number therefore cannot be used to derive its
        // GameCircle name.
        GameCircleTempAchilIds.Add("F1_Ach_33", "Ach_28");
        GameCircleTempAchilIds.Add("F1_Ach_34", "Ach_29");
        GameCircleTempAchilIds.Add("F1_Ach_35", "Ach_30");
        GameCircleTempAchilIds.Add("F1_Ach_36", "Ach_31");
        GameCircleTempAchilIds.Add("F1_Ach_37", "Ach_32");
        GameCircleTempAchilIds.Add("F1_Ach_40", "Ach_33");
        GameCircleTempAchilIds.Add("F1_Ach_41", "Ach_34");
        GameCircleTempAchilIds.Add("F1_Ach_42", "Ach_35");
        GameCircleTempAchilIds.Add("F1_Ach_43", "Ach_36");
        GameCircleTempAchilIds.Add("F1_Ach_44", "Ach_37");
        GameCircleTempAchilIds.Add("F1_Ach_45", "Ach_38");
        GameCircleTempAchilIds.Add("F1_Ach_46", "Ach_39");


        // The local table is published to the static field only after all its entries have been
        // added.
        GameCircleAchiementIds = GameCircleTempAchilIds;

        // Six leaderboard keys, each mapped to its Google Play leaderboard constant.
        System.Collections.Generic.Dictionary<string, string> GooglePlayTempLBIds = new System.Collections.Generic.Dictionary<string, string> ();

        GooglePlayTempLBIds.Add("F1_LB_TT_Catalunya", "GOOGLE_PLAY_LEADERBOARD_ID_TT_CATALUNYA");
        GooglePlayTempLBIds.Add("F1_LB_TT_Hockenheim", "GOOGLE_PLAY_LEADERBOARD_ID_TT_HOCKENHEIM");
        GooglePlayTempLBIds.Add("F1_LB_TT_Silverstone", "GOOGLE_PLAY_LEADERBOARD_ID_TT_SILVERSTONE");
        GooglePlayTempLBIds.Add("F1_LB_TT_Spa", "GOOGLE_PLAY_LEADERBOARD_ID_TT_SPA");
        GooglePlayTempLBIds.Add("F1_LB_TT_Texas", "GOOGLE_PLAY_LEADERBOARD_ID_TT_TEXAS");
        GooglePlayTempLBIds.Add("F1_LB_Stars", "GOOGLE_PLAY_LEADERBOARD_ID_STARS");
        GooglePlayLeaderboardsIds = GooglePlayTempLBIds;

        System.Collections.Generic.Dictionary<string, string> GooglePlayTempAchilIds = new System.Collections.Generic.Dictionary<string, string> ();

        // Same key set as the GameCircle table, but here each value keeps the key's own number:
        // F1_Ach_33 maps to GOOGLE_PLAY_ACHIEVEMENT_ID_33, not to 28.
        GooglePlayTempAchilIds.Add("F1_Ach_01", "GOOGLE_PLAY_ACHIEVEMENT_ID_01");
        GooglePlayTempAchilIds.Add("F1_Ach_02", "GOOGLE_PLAY_ACHIEVEMENT_ID_02");
        GooglePlayTempAchilIds.Add("F1_Ach_03", "GOOGLE_PLAY_ACHIEVEMENT_ID_03");
        GooglePlayTempAchilIds.Add("F1_Ach_04", "GOOGLE_PLAY_ACHIEVEMENT_ID_04");
        GooglePlayTempAchilIds.Add("F1_Ach_05", "GOOGLE_PLAY_ACHIEVEMENT_ID_05");
        GooglePlayTempAchilIds.Add("F1_Ach_06", "GOOGLE_PLAY_ACHIEVEMENT_ID_06");
        GooglePlayTempAchilIds.Add("F1_Ach_07", "GOOGLE_PLAY_ACHIEVEMENT_ID_07");
        GooglePlayTempAchilIds.Add("F1_Ach_08", "GOOGLE_PLAY_ACHIEVEMENT_ID_08");
        GooglePlayTempAchilIds.Add("F1_Ach_09", "GOOGLE_PLAY_ACHIEVEMENT_ID_09");
        GooglePlayTempAchilIds.Add("F1_Ach_10", "GOOGLE_PLAY_ACHIEVEMENT_ID_10");
        GooglePlayTempAchilIds.Add("F1_Ach_11", "GOOGLE_PLAY_ACHIEVEMENT_ID_11");
        GooglePlayTempAchilIds.Add("F1_Ach_12", "GOOGLE_PLAY_ACHIEVEMENT_ID_12");
        GooglePlayTempAchilIds.Add("F1_Ach_13", "GOOGLE_PLAY_ACHIEVEMENT_ID_13");
        GooglePlayTempAchilIds.Add("F1_Ach_14", "GOOGLE_PLAY_ACHIEVEMENT_ID_14");
        GooglePlayTempAchilIds.Add("F1_Ach_15", "GOOGLE_PLAY_ACHIEVEMENT_ID_15");
        GooglePlayTempAchilIds.Add("F1_Ach_16", "GOOGLE_PLAY_ACHIEVEMENT_ID_16");
        GooglePlayTempAchilIds.Add("F1_Ach_17", "GOOGLE_PLAY_ACHIEVEMENT_ID_17");
        GooglePlayTempAchilIds.Add("F1_Ach_18", "GOOGLE_PLAY_ACHIEVEMENT_ID_18");
        GooglePlayTempAchilIds.Add("F1_Ach_19", "GOOGLE_PLAY_ACHIEVEMENT_ID_19");
        GooglePlayTempAchilIds.Add("F1_Ach_20", "GOOGLE_PLAY_ACHIEVEMENT_ID_20");
        GooglePlayTempAchilIds.Add("F1_Ach_21", "GOOGLE_PLAY_ACHIEVEMENT_ID_21");
        GooglePlayTempAchilIds.Add("F1_Ach_22", "GOOGLE_PLAY_ACHIEVEMENT_ID_22");
        GooglePlayTempAchilIds.Add("F1_Ach_23", "GOOGLE_PLAY_ACHIEVEMENT_ID_23");
        GooglePlayTempAchilIds.Add("F1_Ach_24", "GOOGLE_PLAY_ACHIEVEMENT_ID_24");
        GooglePlayTempAchilIds.Add("F1_Ach_25", "GOOGLE_PLAY_ACHIEVEMENT_ID_25");
        GooglePlayTempAchilIds.Add("F1_Ach_26", "GOOGLE_PLAY_ACHIEVEMENT_ID_26");
        GooglePlayTempAchilIds.Add("F1_Ach_27", "GOOGLE_PLAY_ACHIEVEMENT_ID_27");
        GooglePlayTempAchilIds.Add("F1_Ach_33", "GOOGLE_PLAY_ACHIEVEMENT_ID_33");
        GooglePlayTempAchilIds.Add("F1_Ach_34", "GOOGLE_PLAY_ACHIEVEMENT_ID_34");
        GooglePlayTempAchilIds.Add("F1_Ach_35", "GOOGLE_PLAY_ACHIEVEMENT_ID_35");
        GooglePlayTempAchilIds.Add("F1_Ach_36", "GOOGLE_PLAY_ACHIEVEMENT_ID_36");
        GooglePlayTempAchilIds.Add("F1_Ach_37", "GOOGLE_PLAY_ACHIEVEMENT_ID_37");
        GooglePlayTempAchilIds.Add("F1_Ach_40", "GOOGLE_PLAY_ACHIEVEMENT_ID_40");
        GooglePlayTempAchilIds.Add("F1_Ach_41", "GOOGLE_PLAY_ACHIEVEMENT_ID_41");
        GooglePlayTempAchilIds.Add("F1_Ach_42", "GOOGLE_PLAY_ACHIEVEMENT_ID_42");
        GooglePlayTempAchilIds.Add("F1_Ach_43", "GOOGLE_PLAY_ACHIEVEMENT_ID_43");
        GooglePlayTempAchilIds.Add("F1_Ach_44", "GOOGLE_PLAY_ACHIEVEMENT_ID_44");
        GooglePlayTempAchilIds.Add("F1_Ach_45", "GOOGLE_PLAY_ACHIEVEMENT_ID_45");
        GooglePlayTempAchilIds.Add("F1_Ach_46", "GOOGLE_PLAY_ACHIEVEMENT_ID_46");

        GooglePlayAchiementIds = GooglePlayTempAchilIds;
    }

    /// <summary>
    /// This GUID is the identity QuestManager uses to index this quest and to build its storage
    /// key. The initializer gives each new instance a fresh GUID, and Unity's deserialised value
    /// replaces it when a saved asset loads, so a saved quest keeps the same ID across sessions.
    /// </summary>
    [SerializeField, HideInInspector]
    private string                                  m_guid								= Guid.NewGuid().ToString();
    
    [SerializeField, HideInInspector]
    private List<QuestTrigger>                      m_triggers							= new List<QuestTrigger>();
    /// <summary>
    /// Each get wraps the same list in a new ReadOnlyCollection. Callers therefore see later
    /// changes to the list but cannot add or remove elements through it.
    /// </summary>
    public System.Collections.ObjectModel.ReadOnlyCollection<QuestTrigger> Triggers                { get { return m_triggers.AsReadOnly(); } }

    /// <summary>
    /// An internal key such as F1_Ach_01. QuestManager skips quests where it is empty and otherwise
    /// translates it with GetAchievementIdForGoogle.
    /// </summary>
    [SerializeField]
    public	string									m_achievementID						= string.Empty;

    [SerializeField,HideInInspector]
    private List<QuestCompletionRequirement>        m_requirements						= new List<QuestCompletionRequirement>();
    public System.Collections.ObjectModel.ReadOnlyCollection<QuestCompletionRequirement>   CompletionRequirements                  { get { return m_requirements.AsReadOnly(); } }
    
    [SerializeField,HideInInspector]
    private List<QuestReward>                       m_rewards							= new List<QuestReward>();
    public System.Collections.ObjectModel.ReadOnlyCollection<QuestReward>                  Rewards                                 { get { return m_rewards.AsReadOnly(); } }    

    public string UniqueID { get { return m_guid; } }
    
    /// <summary>
    /// Starts at 1, while element IDs default to -1 in QuestElement; this class only exposes it for
    /// reading.
    /// </summary>
    [SerializeField, HideInInspector]
    private int                                     m_nextElementID						= 1;
    public int NextElementID { get { return m_nextElementID; } }	

    
    /// <summary>
    /// QuestManager tests triggers only while a quest is Inactive and completion requirements only
    /// while it is Active.
    /// </summary>
    public enum QuestState
    {
        Inactive,
        Active,
        Complete
    }    


    public static string GetLeaderboardIdForGameCircle(string lid){
        return string.Empty;
    }

    public static string GetAchievementIdForGameCircle(string achId){
        return string.Empty;
    }

    /// <summary>
    /// Logs each lookup and its outcome in debug builds only. A known key such as F1_LB_TT_Spa
    /// returns GOOGLE_PLAY_LEADERBOARD_ID_TT_SPA, an unknown key returns string.Empty, and a null
    /// key throws from ContainsKey.
    /// </summary>
    public static string GetLeaderboardIdForGoogle(string lid){
        if (Debug.isDebugBuild) {
            Debug.Log ("zalvitra:GetLeaderboardIdForGoogle:" + lid);
        }
        if (GooglePlayLeaderboardsIds.ContainsKey (lid)) { 
            if (Debug.isDebugBuild) {
                Debug.Log ("zalvitra:GooglePlayLeaderboardsIds:" + lid + " returning:" + GooglePlayLeaderboardsIds [lid]);
            }
            return GooglePlayLeaderboardsIds [lid]; 
        }	
        if (Debug.isDebugBuild) {
            Debug.Log ("zalvitra:not found:" + lid);
        }

        return string.Empty;
    }

    public static string GetAchievementIdForGoogle(string achId) {
        // Same contract as the leaderboard lookup but without logging: unknown keys give
        // string.Empty and a null key throws.
        if (GooglePlayAchiementIds.ContainsKey (achId)) { return GooglePlayAchiementIds[achId]; }	

        return string.Empty;
    }

}
