/*
 * Builds and parses the JSON form of an EndOfRaceEvent1 with eight members written in one fixed
 * sequence. Serialize emits each member as "Name" : value, with commas between members, quoting
 * each non-null value and writing null otherwise. Deserialize reads the same sequence back from a
 * JsonTextReader two tokens at a time and stores each value's text. The writer's order is
 * therefore the contract between the two methods.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
namespace Generated {
	public static class EndOfRaceEvent1Serializer {
		/// <summary>
		/// Whatever a member's type, its value is formatted into text between quotes, so
		/// Deserialize gets back a string rather than the original type.
		/// </summary>
		public static void Serialize (EndOfRaceEvent1 x, StringBuilder sb, bool embedType) {
			if (embedType) {
				sb.Append ("\"EndOfRaceEvent1\":");
			}
			if (x == null) {
				sb.Append ("null");
				return;
			}
			sb.Append ("{");
			sb.Append ("\"IsLefthanded\" : ");
			if (x.IsLefthanded != null) {
				sb.AppendFormat ("\"{0}\"", x.IsLefthanded);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"VolumeLevel\" : ");
			if (x.VolumeLevel != null) {
				sb.AppendFormat ("\"{0}\"", x.VolumeLevel);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"SoundMute\" : ");
			if (x.SoundMute != null) {
				sb.AppendFormat ("\"{0}\"", x.SoundMute);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"MusicMute\" : ");
			if (x.MusicMute != null) {
				sb.AppendFormat ("\"{0}\"", x.MusicMute);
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
		/// Returns null when the first real token is a JSON null. Otherwise it assumes an object
		/// whose members appear in Serialize's order and performs seventeen more reads, the last
		/// one onto the closing brace.
		/// </summary>
		public static EndOfRaceEvent1 Deserialize (JsonTextReader reader) {
			if (reader.TokenType == JsonToken.None) {
				reader.Read ();
			}
			if (reader.TokenType == JsonToken.Null) {
				return null;
			}
			EndOfRaceEvent1 o = new EndOfRaceEvent1 ();

			// Odd-numbered reads land on property names and even-numbered reads on values. Only
			// the values are kept, each converted with ToString.
			reader.Read ();
			reader.Read ();
			o.IsLefthanded = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.VolumeLevel = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.SoundMute = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.MusicMute = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.RaceStartTimestamp = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.ChallengeID = reader.Value != null ? reader.Value.ToString () : null;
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
