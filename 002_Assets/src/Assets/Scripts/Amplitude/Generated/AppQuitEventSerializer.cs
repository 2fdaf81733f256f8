/*
 * Writes an AppQuitEvent as a four-member JSON object into a StringBuilder and reads it back from
 * a JsonTextReader. Serialize fixes the member order, and Deserialize walks the tokens in that
 * same order without looking at names, so both methods must change together.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
namespace Generated {
	public static class AppQuitEventSerializer {
		/// <summary>
		/// A null event becomes the literal null, placed after the type key when embedType is set.
		/// Otherwise members are written quoted or as null, with commas between them and none after
		/// the last.
		/// </summary>
		public static void Serialize (AppQuitEvent x, StringBuilder sb, bool embedType) {
			if (embedType) {
				sb.Append ("\"AppQuitEvent\":");
			}
			if (x == null) {
				sb.Append ("null");
				return;
			}
			sb.Append ("{");
			sb.Append ("\"CurrentApplicationState\" : ");
			if (x.CurrentApplicationState != null) {
				sb.AppendFormat ("\"{0}\"", x.CurrentApplicationState);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"TimeSinceSessionStart\" : ");
			if (x.TimeSinceSessionStart != null) {
				sb.AppendFormat ("\"{0}\"", x.TimeSinceSessionStart);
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
		/// Returns null for a JSON null. Otherwise nine reads follow the opening token: two per
		/// member and one onto the closing brace. For example, "CurrentApplicationState" : null
		/// yields a null CurrentApplicationState, because reader.Value is null on that token.
		/// </summary>
		public static AppQuitEvent Deserialize (JsonTextReader reader) {
			if (reader.TokenType == JsonToken.None) {
				reader.Read ();
			}
			if (reader.TokenType == JsonToken.Null) {
				return null;
			}
			AppQuitEvent o = new AppQuitEvent ();

			reader.Read ();
			reader.Read ();
			o.CurrentApplicationState = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.TimeSinceSessionStart = reader.Value != null ? reader.Value.ToString () : null;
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
