/*
 * Turns an AppStartEvent2 into a three-member JSON object and back. The order in which the writer
 * emits members is all the reader relies on to match values to fields.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
namespace Generated {
	public static class AppStartEvent2Serializer {
		/// <summary>
		/// Example: SinceFirstSession "3", SubID null and Timestamp "T", without embedType, give
		/// {"SinceFirstSession" : "3","SubID" : null,"Timestamp" : "T"}.
		/// </summary>
		public static void Serialize (AppStartEvent2 x, StringBuilder sb, bool embedType) {
			if (embedType) {
				sb.Append ("\"AppStartEvent2\":");
			}
			if (x == null) {
				sb.Append ("null");
				return;
			}
			sb.Append ("{");
			sb.Append ("\"SinceFirstSession\" : ");
			if (x.SinceFirstSession != null) {
				sb.AppendFormat ("\"{0}\"", x.SinceFirstSession);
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
		/// Skips one token on a fresh reader, then reads name/value pairs by position. Six reads
		/// fill the fields, and a seventh lands on the closing brace.
		/// </summary>
		public static AppStartEvent2 Deserialize (JsonTextReader reader) {
			if (reader.TokenType == JsonToken.None) {
				reader.Read ();
			}
			if (reader.TokenType == JsonToken.Null) {
				return null;
			}
			AppStartEvent2 o = new AppStartEvent2 ();

			reader.Read ();
			reader.Read ();
			o.SinceFirstSession = reader.Value != null ? reader.Value.ToString () : null;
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
