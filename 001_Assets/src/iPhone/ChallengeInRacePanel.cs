/*
 * Fills an in-race info panel once at start from the current challenge. Each optional widget is
 * written only when assigned. Nothing is changed when no challenge is set, so the prefab's
 * contents stay as they are. Text labels take localisation IDs or formatted strings, and target
 * display is handed to the shared challenge UI helper.
 */
using UnityEngine;

public class ChallengeInRacePanel : MonoBehaviour
{
    // Inspector settings
    [SerializeField]
    private UILabelLocalised m_titleLabel;
    [SerializeField]
    private UILabel m_titleSubHeading;
    [SerializeField]
    private UISprite m_flag;
    [SerializeField]
    private UILabelLocalised m_trackNameLabel;
    [SerializeField]
    private UILabel m_dateLabel;
    [SerializeField]
    private UILabel m_lapCount;
    [SerializeField]
    private ChallengePanel.TargetsUI m_targets;

    [SerializeField]
    private GameObject m_collisionOn;

    [SerializeField]
    private GameObject m_collisionOff;

    // Use this for initialization
    void Start()
    {
        Challenge challenge = ChallengeContext.CurrentChallenge;
        if (challenge == null)
        {
            // With no current challenge, every widget keeps its prefab contents, and the targets
            // helper is never called.
            return;
        }

        // Setup title
        if (m_titleLabel != null)
        {
            m_titleLabel.TextID = challenge.ChallengeModeStringID;
        }

        // Track name
        if (m_trackNameLabel != null)
        {
            m_trackNameLabel.TextID = challenge.TrackToLoad.Name;
        }
        
        // Timestamp
        if (m_dateLabel != null)
        {
            // For tutorial challenges the date label is hidden, but its text is still written.
            m_dateLabel.gameObject.SetActive(challenge.Mode != Challenge.ChallengeMode.Tutorial);
            m_dateLabel.text = ChallengeUIUtilities.GetLocalisedDateString(challenge);
        }

        // Flag
        if (m_flag != null)
        {
            m_flag.spriteName = challenge.TrackToLoad.NationalitySpriteName;
            // The flag sprite is resized to the new sprite's native size, because flags can differ
            // in dimensions.
            m_flag.MakePixelPerfect();
        }

        // Subtitle
        if (m_titleSubHeading != null)
        {
            m_titleSubHeading.text = ChallengeUIUtilities.GetContenderString(challenge);
        }
        
        // Lappage
        if (m_lapCount != null)
        {
            m_lapCount.text = string.Format("{0}", challenge.LapCount);
        }

        // Targets
        ChallengeUIUtilities.PopulateTargets(challenge, m_targets);

        // Collisions
        if (m_collisionOn != null && m_collisionOff != null)
        {
            // Both indicators test the same GhostCollisionEnabled bit, so exactly one of them is
            // active. They are only touched when both are assigned.
            m_collisionOn.SetActive((challenge.FeatureFlags & Challenge.ChallengeFeature.GhostCollisionEnabled) != 0);
            m_collisionOff.SetActive((challenge.FeatureFlags & Challenge.ChallengeFeature.GhostCollisionEnabled) == 0);
        }
    }
}
