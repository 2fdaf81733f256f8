/*
 * On race end, plays a finish sound, or a win sound when the current challenge gave the local
 * player at least one star, and then adds the "RaceAudioMute" mixer preset. m_raceFinished makes
 * this happen once per race and is cleared by RaceReset.
 */
using UnityEngine;
using Master.Operations;

public class RaceAudio : RaceLogic
{
	private bool m_raceFinished;
	
	public override void RaceReset(ClientRaceDataProvider dataProvider)
	{
		m_raceFinished = false;
		base.RaceReset(dataProvider);
	}
	
	
	public override void RaceEnd(ClientRaceDataProvider dataProvider)
	{
		// When GameSession is not valid, the flag is still set, so no sound plays for this race
		// even if the session becomes valid later.
		if (!m_raceFinished)
		{
			string str = "UI/UI_Finish";
			if (GameSession.IsValid)
			{
				if (GameSession.RaceState as SimpleRaceState != null)
				{
					SimpleRaceState info = GameSession.RaceState as SimpleRaceState;
					Master.Operations.RaceResult player = info.GetResultFor(GameSession.Users.LocalUser.ActorNumber);
					if (player != null)
					{
						// Play the win sound when the challenge awarded at least one star.
						int stars = ChallengeContext.CurrentChallengeInstance.GetAchievedStarsCount(info.Results);
						if (stars>0)
						{
							str = "UI/UI_Win";
						}
					}
				}
				AudioManager.PlaySound(str);
				Fabric.GetDynamicMixer.Instance().AddPreset("RaceAudioMute");
			}
			m_raceFinished = true;
		}			
		
		base.RaceEnd(dataProvider);
	}
}
