/*
 * Counts every unlocked collection across all collection lists. Collections unlocked for the first
 * time are marked as seen, logged one by one, and shown together in a critical modal dialog.
 * Unlock checks use the total star count, plus a per-team star count for team collections; each
 * team's count is queried once and cached. Per-category totals are logged only when at least one
 * collection is newly unlocked, and the state always exits at the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnlockCollections : HSMStateBehaviour
{
    [SerializeField] private PrefabResource m_unlockCollectionsDialog;

    private void StateEnter()
    {
        // Total stars across all challenges; every IsUnlocked check uses this value.
        int raceCount   = ChallengeContext.CurrentListOfChallenges.QuerryAllStars();
        int erpCount    = 0;
        List<Collection> complete = new List<Collection>();
        Dictionary<LicensedTeamAsset, int> teamStarMap = new Dictionary<LicensedTeamAsset, int>();

        int totalUnlocked   = 0;
        int totalUnlockNew  = 0;
        int carUnlocked     = 0;
        int teamUnlocked    = 0;
        int trackUnlocked   = 0;
        int carUnlockedNew  = 0;
        int teamUnlockedNew = 0;
        int trackUnlockedNew = 0;
        // One id shared by every event from this pass, which ties the per-unlock events to the
        // stats event.
        string subID = Guid.NewGuid().ToString();
        string raceCountStr = ChallengeContext.CurrentListOfChallenges.QuerryAllStars().ToString();

        foreach (CollectionList list in CollectionContext.AllCollectionLists)
        {
            foreach (Collection collection in list)
            {
                // Non-team collections are checked with a team star count of 0.
                erpCount = 0;
                // The first time a team is seen, its stars are queried and cached; later
                // collections for the same team read the cache.
                if (collection.LicensedTeam != null &&
                    !teamStarMap.TryGetValue(collection.LicensedTeam, out erpCount))
                {
                    erpCount = ChallengeContext.CurrentListOfChallenges.QuerryTeamStars(collection.LicensedTeam);
                    teamStarMap.Add(collection.LicensedTeam, erpCount);
                }

                if (collection.IsUnlocked(raceCount, erpCount))
                {
                    bool isTeam = (collection.LicensedTeam != null);
                    bool isTrack = (collection.Track != null);
                    // A collection that has neither a team nor a track counts as a car. One that
                    // has both is counted in both the team and track totals.
                    bool isCar = !(isTeam || isTrack);

                    // A negative view status marks a collection that has not been reported yet;
                    // setting it to 0 stops the next pass from reporting it again.
                    if (collection.ViewStatus < 0)
                    {
                        complete.Add(collection);
                        collection.SetViewStatus(0);
                        AnalyticsManager.LogEvent<GAME_CollectionNewUnlock>(new GAME_CollectionNewUnlock()
                        {
                            SubID = subID,
                            TotalStarsEarned = raceCountStr,
                            UnlockID = collection.CollectionID,
                            UnlockCategory = (isTeam ? "Team" : (isTrack ? "Track" : "Car"))
                        });
                    }
                    ++totalUnlocked;
                    // Status 0 covers both collections just marked above and earlier ones still at
                    // 0, so the "new" totals can exceed complete.Count. Example: if one collection
                    // is unlocked now and one was left at 0 earlier, complete holds 1 and
                    // totalUnlockNew is 2.
                    if (collection.ViewStatus == 0)
                    {
                        ++totalUnlockNew;
                    }
                    if (isTeam)
                    {
                        ++teamUnlocked;
                        if (collection.ViewStatus == 0)
                        {
                            ++teamUnlockedNew;
                        }
                    }
                    if (isTrack)
                    {
                        ++trackUnlocked;
                        if (collection.ViewStatus == 0)
                        {
                            ++trackUnlockedNew;
                        }
                    }
                    if (isCar)
                    {
                        ++carUnlocked;
                        if (collection.ViewStatus == 0)
                        {
                            ++carUnlockedNew;
                        }
                    }
                }
            }
        }

        // Without newly unlocked collections, neither the dialog nor the stats event appears.
        if (complete.Count > 0)
        {
            ModalSystem.ShowModalDialog(m_unlockCollectionsDialog, ModalSystem.ModalPriority.Critical, complete, null);

            AnalyticsManager.LogEvent<Game_CollectionStats>(new Game_CollectionStats()
                {
                    SubID           = subID,
                    TotalUnlocks    = totalUnlocked.ToString(),
                    TotalNew        = totalUnlockNew.ToString(),
                    CarUnlocks      = carUnlocked.ToString(),
                    TeamUnlocks     = teamUnlocked.ToString(),
                    TrackUnlocks    = trackUnlocked.ToString(),
                    CarNew          = carUnlockedNew.ToString(),
                    TeamNew         = teamUnlockedNew.ToString(),
                    TrackNew        = trackUnlockedNew.ToString()
                });
        }

        StateRequestExit(HsmExitReason.Normal);
    }
}
