/*
 * Handles the JSON text form of an EndOfRaceEvent3 with ten members. Serialize walks the members
 * in a fixed sequence, appending a quoted value or null for each into a caller-owned
 * StringBuilder. Deserialize reads through the same sequence token by token, never comparing
 * names, and returns a new instance. A member reordered in one method must be reordered in the
 * other, or later fields receive their neighbours' values.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
namespace Generated {
	public static class EndOfRaceEvent3Serializer {
		/// <summary>
		/// Example: TeamStarsEarned 3 with the other nine members null, and no embedType, gives
		/// {"TeamStarsEarned" : "3","TeamStarsRemaining" : null, and so on up to "Timestamp" :
		/// null}, with the number quoted.
		/// </summary>
		public static void Serialize (EndOfRaceEvent3 x, StringBuilder sb, bool embedType) {
			if (embedType) {
				sb.Append ("\"EndOfRaceEvent3\":");
			}
			// A null event writes only null, with no braces or members after it.
			if (x == null) {
				sb.Append ("null");
				return;
			}
			sb.Append ("{");
			sb.Append ("\"TeamStarsEarned\" : ");
			if (x.TeamStarsEarned != null) {
				sb.AppendFormat ("\"{0}\"", x.TeamStarsEarned);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"TeamStarsRemaining\" : ");
			if (x.TeamStarsRemaining != null) {
				sb.AppendFormat ("\"{0}\"", x.TeamStarsRemaining);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"TotalStarsEarned\" : ");
			if (x.TotalStarsEarned != null) {
				sb.AppendFormat ("\"{0}\"", x.TotalStarsEarned);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"TotalStarsRemaining\" : ");
			if (x.TotalStarsRemaining != null) {
				sb.AppendFormat ("\"{0}\"", x.TotalStarsRemaining);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"StarsEarnedPreviously\" : ");
			if (x.StarsEarnedPreviously != null) {
				sb.AppendFormat ("\"{0}\"", x.StarsEarnedPreviously);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"StarsEarnedThisRun\" : ");
			if (x.StarsEarnedThisRun != null) {
				sb.AppendFormat ("\"{0}\"", x.StarsEarnedThisRun);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"ChallengeID\" : ");
			if (x.ChallengeID != null) {
				sb.AppendFormat ("\"{0}\"", x.ChallengeID);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"RaceStartTimestamp\" : ");
			if (x.RaceStartTimestamp != null) {
				sb.AppendFormat ("\"{0}\"", x.RaceStartTimestamp);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"SubID\" : ");
			if (x.SubID != null) {
				sb.AppendFormat ("\"{0}\"", x.SubID);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"Timestamp\" : ");
			if (x.Timestamp != null) {
				sb.AppendFormat ("\"{0}\"", x.Timestamp);
			} else {
				sb.Append ("null");
			}
			sb.Append ("}");
		}

		/// <summary>
		/// The None check covers a reader that has not read anything yet. After it, a Null token
		/// short-circuits to a null result.
		/// </summary>
		public static EndOfRaceEvent3 Deserialize (JsonTextReader reader) {
			if (reader.TokenType == JsonToken.None) {
				reader.Read ();
			}
			if (reader.TokenType == JsonToken.Null) {
				return null;
			}
			EndOfRaceEvent3 o = new EndOfRaceEvent3 ();

			// Twenty reads fill the ten fields in pairs. Each field gets the value token's
			// ToString text, or null for a JSON null.
			reader.Read ();
			reader.Read ();
			o.TeamStarsEarned = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.TeamStarsRemaining = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.TotalStarsEarned = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.TotalStarsRemaining = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.StarsEarnedPreviously = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.StarsEarnedThisRun = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.ChallengeID = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.RaceStartTimestamp = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.SubID = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.Timestamp = reader.Value != null ? reader.Value.ToString () : null;
			// Ends on the closing brace, making twenty-one reads in total after the opening token.
			reader.Read ();
			return o;
		}
	}
}
