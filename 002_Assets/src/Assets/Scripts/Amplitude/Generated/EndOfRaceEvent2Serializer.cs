/*
 * Converts an EndOfRaceEvent2 between object and JSON text for its nine members, always in the
 * same order. Serialize appends to a shared StringBuilder and can write the type name as a key
 * first. That makes the output a member of some enclosing object rather than a complete document.
 * Deserialize consumes one object from a JsonTextReader and fills a new instance, relying on the
 * order Serialize produces rather than on member names.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
namespace Generated {
	public static class EndOfRaceEvent2Serializer {
		/// <summary>
		/// Null checks apply to each member separately. A null TeamName, for instance, yields
		/// "TeamName" : null while the other members are still written, so a non-null event always
		/// has all nine keys.
		/// </summary>
		public static void Serialize (EndOfRaceEvent2 x, StringBuilder sb, bool embedType) {
			if (embedType) {
				sb.Append ("\"EndOfRaceEvent2\":");
			}
			if (x == null) {
				sb.Append ("null");
				return;
			}
			sb.Append ("{");
			sb.Append ("\"TimeSinceSessionStart\" : ");
			if (x.TimeSinceSessionStart != null) {
				sb.AppendFormat ("\"{0}\"", x.TimeSinceSessionStart);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"LocalTimestamp\" : ");
			if (x.LocalTimestamp != null) {
				sb.AppendFormat ("\"{0}\"", x.LocalTimestamp);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"TimeInRace\" : ");
			if (x.TimeInRace != null) {
				sb.AppendFormat ("\"{0}\"", x.TimeInRace);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"TrackID\" : ");
			if (x.TrackID != null) {
				sb.AppendFormat ("\"{0}\"", x.TrackID);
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
			sb.Append ("\"ChallengeID\" : ");
			if (x.ChallengeID != null) {
				sb.AppendFormat ("\"{0}\"", x.ChallengeID);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"TeamName\" : ");
			if (x.TeamName != null) {
				sb.AppendFormat ("\"{0}\"", x.TeamName);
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
		/// On a fresh reader it first advances to the opening token. When called partway through a
		/// stream, it expects the reader to be on that token already.
		/// </summary>
		public static EndOfRaceEvent2 Deserialize (JsonTextReader reader) {
			if (reader.TokenType == JsonToken.None) {
				reader.Read ();
			}
			if (reader.TokenType == JsonToken.Null) {
				return null;
			}
			EndOfRaceEvent2 o = new EndOfRaceEvent2 ();

			// Eighteen reads follow, one name and one value per member. A value token of null
			// leaves its field null.
			reader.Read ();
			reader.Read ();
			o.TimeSinceSessionStart = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.LocalTimestamp = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.TimeInRace = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.TrackID = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.RaceStartTimestamp = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.ChallengeID = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.TeamName = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.SubID = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.Timestamp = reader.Value != null ? reader.Value.ToString () : null;
			// The nineteenth read places the reader on the closing brace, so the whole object has
			// been consumed when this returns.
			reader.Read ();
			return o;
		}

	}
}
