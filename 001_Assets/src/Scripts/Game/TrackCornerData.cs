/*
 * Packs a track ID and its corner-data string into a Hashtable with integer keys 0 and 1, and
 * reads them back in the same order. A missing or non-integer entry 0 makes the int cast throw.
 */
using UnityEngine;
using System.Collections;

namespace MicroF1.GameCore.Game
{
	public class TrackCornerData
	{
	    public int TrackID { get; private set; }
	    public string CornerData { get; private set; }

	    public Hashtable ToHashtable()
	    {
			Hashtable data = new Hashtable();
			
			int counter = 0;
			
			data.Add( counter++, TrackID );
			data.Add( counter++, CornerData );
			
			return data; 			
		}
		
	    public void FromHashtable( Hashtable hash )
	    {
			int counter = 0;
			
			TrackID = (int)hash[counter++];
			CornerData = (string)hash[counter++];
		}		
	}
}
