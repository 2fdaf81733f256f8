/*
 * Serializes an EndOfChallengeSession into JSON text and deserializes it from a token stream,
 * covering eight members in a fixed order. Serialize appends to a caller-supplied StringBuilder
 * and may prefix the object with its type name as a key. Deserialize starts from the object
 * itself, so a caller that embedded the key must move the reader past it first. Because
 * Deserialize matches values to fields by position, changing the member list in one method but not
 * the other shifts every later value into the wrong field.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
namespace Generated {
	public static class EndOfChallengeSessionSerializer {
		/// <summary>
		/// Values are quoted even when they are numbers: a RetryCount of 2 is written as
		/// "RetryCount" : "2", and Deserialize returns the text "2".
		/// </summary>
		public static void Serialize (EndOfChallengeSession x, StringBuilder sb, bool embedType) {
			if (embedType) {
				sb.Append ("\"EndOfChallengeSession\":");
			}
			if (x == null) {
				sb.Append ("null");
				return;
			}
			sb.Append ("{");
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
			sb.Append ("\"LocalTimestamp\" : ");
			if (x.LocalTimestamp != null) {
				sb.AppendFormat ("\"{0}\"", x.LocalTimestamp);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"ChallengeSessionStartTimestamp\" : ");
			if (x.ChallengeSessionStartTimestamp != null) {
				sb.AppendFormat ("\"{0}\"", x.ChallengeSessionStartTimestamp);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"TimeInChallengeSession\" : ");
			if (x.TimeInChallengeSession != null) {
				sb.AppendFormat ("\"{0}\"", x.TimeInChallengeSession);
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
			sb.Append ("\"ChallengeID\" : ");
			if (x.ChallengeID != null) {
				sb.AppendFormat ("\"{0}\"", x.ChallengeID);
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
		/// A JSON null returns null without consuming further tokens. This holds whether the null
		/// is the current token or is reached by the first read on a fresh reader.
		/// </summary>
		public static EndOfChallengeSession Deserialize (JsonTextReader reader) {
			if (reader.TokenType == JsonToken.None) {
				reader.Read ();
			}
			if (reader.TokenType == JsonToken.Null) {
				return null;
			}
			EndOfChallengeSession o = new EndOfChallengeSession ();

			// Sixteen reads fill the eight fields, alternating between a property name, which is
			// ignored, and its value.
			reader.Read ();
			reader.Read ();
			o.QuitPressed = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.RetryCount = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.LocalTimestamp = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.ChallengeSessionStartTimestamp = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.TimeInChallengeSession = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.TimeSinceSessionStart = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.ChallengeID = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.Timestamp = reader.Value != null ? reader.Value.ToString () : null;
			// Moves onto the end-object token, so the whole object has been consumed when the
			// method returns.
			reader.Read ();
			return o;
		}
	}
}
