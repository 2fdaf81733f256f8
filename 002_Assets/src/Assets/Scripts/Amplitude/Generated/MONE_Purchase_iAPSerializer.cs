/*
 * Maps a MONE_Purchase_iAP to JSON and back for eight members written in one fixed order.
 * Serialize adds to a caller's StringBuilder, optionally after a type-name key, and renders each
 * member quoted or as null. Deserialize takes a JsonTextReader positioned at the start of the
 * object and assigns values by position, ignoring names. The output of Serialize, without the key,
 * is therefore exactly the input Deserialize expects.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
namespace Generated {
	public static class MONE_Purchase_iAPSerializer {
		/// <summary>
		/// Members such as RealMoneyPaid are placed between quotes through AppendFormat, which
		/// formats any numeric value with the current culture. The text Deserialize returns is
		/// whatever that formatting produced.
		/// </summary>
		public static void Serialize (MONE_Purchase_iAP x, StringBuilder sb, bool embedType) {
			if (embedType) {
				sb.Append ("\"MONE_Purchase_iAP\":");
			}
			if (x == null) {
				sb.Append ("null");
				return;
			}
			sb.Append ("{");
			sb.Append ("\"PackageID\" : ");
			if (x.PackageID != null) {
				sb.AppendFormat ("\"{0}\"", x.PackageID);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"GlobalStarsEarned\" : ");
			if (x.GlobalStarsEarned != null) {
				sb.AppendFormat ("\"{0}\"", x.GlobalStarsEarned);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"RelativeTeamStarsEarned\" : ");
			if (x.RelativeTeamStarsEarned != null) {
				sb.AppendFormat ("\"{0}\"", x.RelativeTeamStarsEarned);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"PaymentWasSuccessful\" : ");
			if (x.PaymentWasSuccessful != null) {
				sb.AppendFormat ("\"{0}\"", x.PaymentWasSuccessful);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"RealCurrencyUsed\" : ");
			if (x.RealCurrencyUsed != null) {
				sb.AppendFormat ("\"{0}\"", x.RealCurrencyUsed);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"RealMoneyPaid\" : ");
			if (x.RealMoneyPaid != null) {
				sb.AppendFormat ("\"{0}\"", x.RealMoneyPaid);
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
		/// Returns null when the first meaningful token is a JSON null. Otherwise it returns a new
		/// instance filled from sixteen reads.
		/// </summary>
		public static MONE_Purchase_iAP Deserialize (JsonTextReader reader) {
			if (reader.TokenType == JsonToken.None) {
				reader.Read ();
			}
			if (reader.TokenType == JsonToken.Null) {
				return null;
			}
			MONE_Purchase_iAP o = new MONE_Purchase_iAP ();

			// Each pair of reads passes over a property name and stops on its value. reader.Value
			// is null only for a JSON null, so a null member round-trips as null.
			reader.Read ();
			reader.Read ();
			o.PackageID = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.GlobalStarsEarned = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.RelativeTeamStarsEarned = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.PaymentWasSuccessful = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.RealCurrencyUsed = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.RealMoneyPaid = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.SubID = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.Timestamp = reader.Value != null ? reader.Value.ToString () : null;
			// The final read moves onto the closing brace, consuming the whole object.
			reader.Read ();
			return o;
		}
	}
}
