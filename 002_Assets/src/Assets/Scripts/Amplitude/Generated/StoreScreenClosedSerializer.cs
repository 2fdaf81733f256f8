/*
 * Writes a StoreScreenClosed as a three-member JSON object into a StringBuilder and reads it back
 * from a JsonTextReader by member position.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
namespace Generated {
	public static class StoreScreenClosedSerializer {
		/// <summary>
		/// Example: ShopType "A", MadeAPurchase null and Timestamp "T" give {"ShopType" :
		/// "A","MadeAPurchase" : null,"Timestamp" : "T"}. With embedType, the text starts with
		/// "StoreScreenClosed":.
		/// </summary>
		public static void Serialize (StoreScreenClosed x, StringBuilder sb, bool embedType) {
			if (embedType) {
				sb.Append ("\"StoreScreenClosed\":");
			}
			if (x == null) {
				sb.Append ("null");
				return;
			}
			sb.Append ("{");
			sb.Append ("\"ShopType\" : ");
			if (x.ShopType != null) {
				sb.AppendFormat ("\"{0}\"", x.ShopType);
			} else {
				sb.Append ("null");
			}
			sb.Append (",");
			sb.Append ("\"MadeAPurchase\" : ");
			if (x.MadeAPurchase != null) {
				sb.AppendFormat ("\"{0}\"", x.MadeAPurchase);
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
		/// Six reads fill the three fields from name/value pairs in Serialize's order, and a
		/// seventh moves onto the closing brace.
		/// </summary>
		public static StoreScreenClosed Deserialize (JsonTextReader reader) {
			if (reader.TokenType == JsonToken.None) {
				reader.Read ();
			}
			if (reader.TokenType == JsonToken.Null) {
				return null;
			}
			StoreScreenClosed o = new StoreScreenClosed ();

			reader.Read ();
			reader.Read ();
			o.ShopType = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.MadeAPurchase = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.Timestamp = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			return o;
		}
	}
}
