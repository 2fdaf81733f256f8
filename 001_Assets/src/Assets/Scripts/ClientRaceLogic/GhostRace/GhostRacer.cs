using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;

using Master.Shared;

/// <summary>
/// Ghost recording asset. MetaData and FrameData stay null until LoadGhostData reads them from
/// GhostResource.
/// </summary>
[Serializable]
public class GhostRacer : ScriptableObject
{
	[SerializeField]
	private string m_name;

	[SerializeField]
	private string m_description;

	[SerializeField]
	private int m_gridPosition;
	
	[SerializeField]
	private TextResource m_ghostResource = new TextResource();

	private float m_timeScale = 1.0f; 

	public GhostMetaData MetaData { get; set; }

	public List<GhostFrameData> FrameData { get; set; }

	/// <summary>
	/// Uses the last frame's time unless a trim end is set, then the trim end scaled by TimeScale.
	/// Needs loaded, non-empty FrameData.
	/// </summary>
	public int LastFrameTimeStamp { get { return MetaData.TrimEnd == 0 ? FrameData[FrameData.Count-1].Time : ScaledTrimEnd; } }

	public string Name
	{
		// Falls back to the asset name when no display name is set.
		get { return string.IsNullOrEmpty(m_name) ? name : m_name; }
		set { m_name = value; }
	}

	public string Description
	{
		get { return m_description; }
		set { m_description = value; }
	}

	public int GridPosition
	{
		get { return m_gridPosition; }
		set { m_gridPosition = value; }
	}

	public float TimeScale { get { return m_timeScale; } }

	/// <summary>
	/// Trims are divided by the time scale, as frame times are on load. A trim of 1000 at scale 2
	/// gives 500.
	/// </summary>
	public int ScaledTrimStart { get { return (int)((float)MetaData.TrimStart / m_timeScale); } }

	public int ScaledTrimEnd { get { return (int)((float)MetaData.TrimEnd / m_timeScale); } }

	public TextResource GhostResource
	{
		get { return m_ghostResource; }
		set { m_ghostResource = value; }
	}

	public void LoadGhostData()
	{
		LoadGhostData(1.0f);
	}

	/// <summary>
	/// Metadata and then a binary-formatted frame list are read from one stream, so this order must
	/// match how the data was written. Does nothing when GhostResource is null. An empty or wrongly
	/// typed frame list throws at the first index.
	/// </summary>
	public void LoadGhostData(float timeScale)
	{
		if(GhostResource != null)
		{
			//First get the saved data
			MemoryStream stream = new MemoryStream(GhostResource.Asset.bytes);
			stream.Position = 0;
			MetaData = new GhostMetaData(stream);

			//Then the file data
			BinaryFormatter formatter = new BinaryFormatter();
			FrameData = formatter.Deserialize(stream) as List<GhostFrameData>;

			// normalize data and set same offset.
			int firstFrameTime = FrameData[0].Time;
			
			for(int i=0; i<FrameData.Count; i++)
			{
				// Times are shifted so the first frame is 0, then divided by timeScale while
				// velocities are multiplied by it. At scale 2 a frame at 3000 becomes 1500 and its
				// velocity doubles.
				FrameData[i].Time -= firstFrameTime;

				FrameData[i].VelX *= timeScale;
				FrameData[i].VelY *= timeScale;
				FrameData[i].VelZ *= timeScale;
				FrameData[i].Time = (int)((float)FrameData[i].Time / timeScale);
			}

			// Unload the resource, the data has been copied.
			GhostResource.Unload();

			// Set the current Time Scale
			m_timeScale = timeScale;
		}
	}

	/// <summary>
	/// Find the time at a specific position on the recorded ghost run data.
	/// </summary>
	/// <param name="normalisedTrackPosition"></param>
	/// <param name="startFrame"></param>
	/// <returns></returns>
	public int FindTimeAtPosition(float normalisedTrackPosition, int startFrame = 0)
	{
		int nextFrameIdx;
		return FindTimeAtPosition(normalisedTrackPosition, out nextFrameIdx, startFrame);
	}

	public int FindTimeAtPosition(float normalisedTrackPosition, out int nextFrameIdx, int startFrame = 0)
	{
		return FindTimeAtPositionFromData(FrameData, normalisedTrackPosition, out nextFrameIdx, startFrame);
	}

	/// <summary>
	/// Find the time at the specified position using the data provided
	/// </summary>
	/// <param name="data">The data used to generate the time.</param>
	/// <param name="normalisedTrackPosition">position we are trying to look for.</param>
	/// <param name="nextFrameIdx">the idx in the data collection to resume the next search from</param>
	/// <param name="startFrame">Starting frame</param>
	/// <returns>Time at position, 0 if not found for some reason</returns>
	public static int FindTimeAtPositionFromData(List<GhostFrameData> data, float normalisedTrackPosition, out int nextFrameIdx, int startFrame)
	{
		int resultTime = 0;
		nextFrameIdx = 0;

		// This is done since we sometimes want to use the next frame resulting from this as a starting point for doing a similar search,
		// by setting it to 0 we are saying it wasn't found.
		if(data.Count >= 2 + startFrame)
		{
			for(int index = startFrame ; index < data.Count - 1 ; ++index)
			{
				GhostFrameData prevFrame = data[index];
				nextFrameIdx = index + 1;
				GhostFrameData nextFrame = data[nextFrameIdx];

				float np = normalisedTrackPosition;
				float npNext = nextFrame.NormalisedTrackPosition;
				float npPrev = prevFrame.NormalisedTrackPosition;

				// handle start line loop over
				if(npNext < npPrev)
				{
					if(np <= npNext)
					{
						np += 1.0f;
					}
					npNext += 1.0f;
				}

				// Lower bound inclusive, upper exclusive, so a position exactly on a frame matches
				// the pair that starts there.
				if(np < npNext && np >= npPrev)
				{
					// convert to a proper 0 to 1 range.
					float shiftedNP = np - npPrev;						// Current given track position
					float shiftedNPNext = npNext - npPrev;				// Next track position ahead
					float fraction = shiftedNP / shiftedNPNext;			// Fraction of way through this frame

					// interpolate time between existing frames.
					resultTime = prevFrame.Time + (int)((float)(nextFrame.Time - prevFrame.Time) * fraction);

					break;	// Break out, we've found it!
				}
			}
		}

		return resultTime;
	}

	/// <summary>
	/// // look through and find crossing start line time and total time.
	/// </summary>
	public static string GetGhostInfoString(List<GhostFrameData> data, float startPosition, float endPosition, int lapsCount)
	{
		int dummy;
		int lastPollTime		= FindTimeAtPositionFromData(data, startPosition, out dummy, 0);
		string buildResult		= string.Format("Crosing Start Line: {0} ({1})\n",
			lastPollTime, FormatRaceTime(lastPollTime));

		int raceFinishTime		= 0;
		int totalRaceTime		= 0;

		for(int lapIdx = 0 ; lapIdx < lapsCount ; ++lapIdx)
		{
			// dummy holds the previous search's next frame index, so each lap search resumes after
			// the last crossing.
			int time			= FindTimeAtPositionFromData(data, endPosition, out dummy, dummy);

			if(time > 0)
			{
				raceFinishTime	= time;
				buildResult		+= string.Format("Lap {0} time: {1} ({2}),\n       finish line crossed at: {3} ({4})\n",
					lapIdx + 1,
					raceFinishTime - lastPollTime, FormatRaceTime(raceFinishTime - lastPollTime),
					raceFinishTime, FormatRaceTime(raceFinishTime));

				totalRaceTime	+= raceFinishTime - lastPollTime;
				lastPollTime	= raceFinishTime;
			}
			else
			{
				buildResult		+= string.Format("Lap {0} time missing!!!\n", lapIdx + 1);
				break;
			}
		}

		// Total race time is the last finish crossing, including time before the start line was
		// first crossed. Combined laps excludes that lead-in.
		buildResult				= string.Format("Total Race Time: {0} ({1})\n",
			raceFinishTime, FormatRaceTime(raceFinishTime)) + buildResult;

		buildResult				= string.Format("Combined laps Time: {0} ({1})\n",
			totalRaceTime, FormatRaceTime(totalRaceTime)) + buildResult;

		return buildResult;
	}

	// RaceHUD.FormatRaceTime's form (RaceHUD, the race HUD, waits for the menus, social and back-key code)
	private static string FormatRaceTime(float milliseconds)
	{
		milliseconds = Mathf.Max(milliseconds, 0.0f);
		return StringExtensions.GarbageFreeStringBuilder.Format<int, int, int>("{0:00}:{1:00}.{2:00}", (int)milliseconds / 60000, (int)(milliseconds / 1000.0f) % 60, (int)(milliseconds % 1000.0f) / 10);
	}

	public int GetFirstFrameTime()
	{
		return GetFirstFrameTime(FrameData);
	}

	/// <summary>
	/// Returns 0 for an empty list, as GetLastFrameTime does.
	/// </summary>
	public static int GetFirstFrameTime(List<GhostFrameData> frames)
	{
		if(frames.Count > 0)
		{
			return frames[0].Time;
		}

		return 0;
	}

	public int GetLastFrameTime()
	{
		return GetLastFrameTime(FrameData);
	}

	public static int GetLastFrameTime(List<GhostFrameData> frames)
	{
		if(frames.Count > 0)
		{
			return (frames[frames.Count-1].Time);
		}

		return 0;
	}

	public GhostFrameData GetFrameAtTime(int time, float clockFactor, bool applyInterpolation)
	{
		return GetFrameAtTime(time, FrameData, clockFactor, applyInterpolation);
	}

	/// <summary>
	/// Walks from the first frame on every call and throws on an empty list. Past the last frame it
	/// returns the last frame.
	/// </summary>
	public static GhostFrameData GetFrameAtTime(int time, List<GhostFrameData> frames, float clockFactor, bool applyInterpolation)
	{
		int timestamp				= time;
		int frame					= 0;

		// jump forward until selecting 2 frames to interpolate between. so that the next 
		// one is not before our time.
		while(frames.Count > frame + 1 && frames[frame+1].Time < timestamp)
		{
			frame++;
		}

		// By definition (as got past "while" loop) if the last frame is reached, the next
		// frame is the same so the interpolation is not applicable, return first frame
		GhostFrameData thisFrame	= frames[frame];
		GhostFrameData nextFrame	= (frames.Count > frame + 1) ? frames[frame+1] : null;

		if(nextFrame == null)
		{
            return thisFrame.Clone() as GhostFrameData;
		}

		// interpolate between the 2 frames (lerp).
		if(applyInterpolation)
		{
			GhostFrameData result	= new GhostFrameData();

			// Frames at 1000 and 1200 with time 1050 give delta 0.25. Lerp clamps delta to 0..1,
			// so a time before the first frame yields the first frame's values.
			float delta				= (float)(timestamp - thisFrame.Time) / (float)(nextFrame.Time - thisFrame.Time);
			result.PosX				= Mathf.Lerp(thisFrame.PosX, nextFrame.PosX, delta);
			result.PosY				= Mathf.Lerp(thisFrame.PosY, nextFrame.PosY, delta);
			result.PosZ				= Mathf.Lerp(thisFrame.PosZ, nextFrame.PosZ, delta);

			Quaternion firstQuat	= new Quaternion(thisFrame.RotX, thisFrame.RotY, thisFrame.RotZ, thisFrame.RotW);
			Quaternion secondQuat	= new Quaternion(nextFrame.RotX, nextFrame.RotY, nextFrame.RotZ, nextFrame.RotW);
			Quaternion newQuat		= Quaternion.Slerp(firstQuat, secondQuat, delta);

			result.RotX				= newQuat.x;
			result.RotY				= newQuat.y;
			result.RotZ				= newQuat.z;
			result.RotW				= newQuat.w;

			// Velocities are scaled by clockFactor on top of any scaling applied at load.
			result.VelX				= Mathf.Lerp(thisFrame.VelX, nextFrame.VelX, delta) * clockFactor;
			result.VelY				= Mathf.Lerp(thisFrame.VelY, nextFrame.VelY, delta) * clockFactor;
			result.VelZ				= Mathf.Lerp(thisFrame.VelZ, nextFrame.VelZ, delta) * clockFactor;

			result.Time				= (int)Mathf.Lerp(thisFrame.Time, nextFrame.Time, delta);

			float difference		= nextFrame.NormalisedTrackPosition - thisFrame.NormalisedTrackPosition;
			float normalisedNextTrackPosition = nextFrame.NormalisedTrackPosition;
			float normalisedThisTrackPosition = thisFrame.NormalisedTrackPosition;

			// handle start line loop over
			if(difference < -0.5f)
			{
				normalisedNextTrackPosition	+= 1.0f;
			}
			else if(difference > 0.5f)
			{
				normalisedThisTrackPosition	+= 1.0f;
			}

			result.NormalisedTrackPosition = Mathf.Lerp(normalisedThisTrackPosition, normalisedNextTrackPosition, delta) % 1.0f;

            return result;
		}

		// choose closer frame
		if(timestamp - thisFrame.Time < nextFrame.Time - timestamp)
		{
			return thisFrame.Clone() as GhostFrameData;
		}

		// choose further frame
		return nextFrame.Clone() as GhostFrameData;
	}
}
