/*
 * Asset that maps track scene paths to XML text assets, kept in a list sorted by path. AddInstance
 * and RemoveInstance re-sort the list after every change. GetTrackCornerMarkup finds a track by
 * scene name, deserializes its XML into a TrackCornerMarkup, and calls Initialise before returning
 * it. It returns null when no asset matches or the result is not markup.
 */
using Shared.Race;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrackCornerDataList : ScriptableObject 
{
	[Serializable]
	public class TrackCornerDataInstance
	{
	    [SerializeField]
	    public string m_trackPath;
		
	    [SerializeField]
	    public TextAsset m_textAsset;
	}
	
    [SerializeField]
	private List<TrackCornerDataInstance> m_trackCornerData;
	
	
	public List<TrackCornerDataInstance> Instances
	{
		get { return m_trackCornerData; }
	}
	
	
	private static int SortTrackInstances( TrackCornerDataInstance a, TrackCornerDataInstance b)
	{
		// Uses string.CompareTo, which is a culture-sensitive comparison. An entry with a null
		// path on the left side throws.
		return a.m_trackPath.CompareTo( b.m_trackPath );
	}
	
	
	public void AddInstance( string trackPath, TextAsset textAsset )
	{
		// Matches the path with exact case, so a path that differs only in case adds a second
		// entry. The scene lookup ignores case.
		TrackCornerDataInstance t = (from r in m_trackCornerData where r.m_trackPath==trackPath select r).FirstOrDefault();
		if (t == null)
		{
			t = new TrackCornerDataInstance();
			m_trackCornerData.Add( t );
		}
		
		t.m_trackPath = trackPath;
		t.m_textAsset = textAsset;
		
		m_trackCornerData.Sort(SortTrackInstances);
	}
	
	public void RemoveInstance( TrackCornerDataInstance instance )
	{
		m_trackCornerData.Remove( instance );
		
		m_trackCornerData.Sort(SortTrackInstances);
	}
	
	
	public TextAsset GetTrackCornerDataAsset(string sceneName)
	{
		// Ignores case and takes the first match in sorted order.
		var textAsset = (from t in m_trackCornerData where t.m_trackPath.Equals( sceneName, System.StringComparison.CurrentCultureIgnoreCase ) select t).FirstOrDefault();
		if (textAsset != null)
		{
			return textAsset.m_textAsset;
		}
		else
		{
			return null;
		}		
	}
	
	
	public TrackCornerMarkup GetTrackCornerMarkup(string sceneName)
	{
		TextAsset textAsset = GetTrackCornerDataAsset( sceneName );
		if (textAsset != null)
		{
			var serializer = new XmlSerializer(typeof(Shared.Race.TrackCornerMarkup));
			// The asset text is turned into UTF-8 bytes and then read back with a UTF-8
			// StreamReader. XmlSerializer throws InvalidOperationException when the XML does not
			// match TrackCornerMarkup.
			var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(textAsset.text));
			var reader = new StreamReader(stream, Encoding.UTF8);
			object deserialised = serializer.Deserialize( reader );
			reader.Close();
			Shared.Race.TrackCornerMarkup markup = deserialised as Shared.Race.TrackCornerMarkup;
			if (markup != null)
			{
				// Initialise runs before the markup is returned, so callers receive markup that is
				// ready to use.
				markup.Initialise();						
				return markup;				
			}
		}
		
		return null;
	}
}
