/*
 * Writes an EndOfRaceEvent4 as a six-member JSON object and reads one back. The two methods share
 * no state but do share the member order, which Deserialize depends on because it skips property
 * names.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
namespace Generated {
	public static class EndOfRaceEvent4Serializer {
		/// <summary>
		/// Members are separated by commas, with none after Timestamp, the last one. Adding a
		/// member after it means adding the comma before the new member too.
		/// </summary>
		public static void Serialize (EndOfRaceEvent4 x, StringBuilder sb, bool embedType) {
			if (embedType) {
				sb.Append ("\"EndOfRaceEvent4\":");
			}
			if (x == null) {
				sb.Append ("null");
				return;
			}
			sb.Append ("{");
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
			sb.Append ("\"QuitPressed\" : ");
			if (x.QuitPressed != null) {
				sb.AppendFormat ("\"{0}\"", x.QuitPressed);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"RetryCount\" : ");
			if (x.RetryCount != null) {
				sb.AppendFormat ("\"{0}\"", x.RetryCount);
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
		/// Returns null for a JSON null. Otherwise, starting on the opening brace, it reads twelve
		/// tokens for the six name/value pairs and one more onto the closing brace, storing each
		/// value's text. A quoted RetryCount of "1" therefore comes back as the string "1".
		/// </summary>
		public static EndOfRaceEvent4 Deserialize (JsonTextReader reader) {
			if (reader.TokenType == JsonToken.None) {
				reader.Read ();
			}
			if (reader.TokenType == JsonToken.Null) {
				return null;
			}
			EndOfRaceEvent4 o = new EndOfRaceEvent4 ();

			reader.Read ();
			reader.Read ();
			o.ChallengeID = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.RaceStartTimestamp = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.QuitPressed = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.RetryCount = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.SubID = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.Timestamp = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			return o;
		}
	}
}
