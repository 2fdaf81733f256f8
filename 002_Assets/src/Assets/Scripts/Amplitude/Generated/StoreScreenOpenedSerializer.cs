/*
 * Converts a StoreScreenOpened to and from JSON. Three members are written in a fixed order and
 * read back in that order without checking names.
 */
using UnityEngine;
using System.Text;
using Newtonsoft.Json;
namespace Generated {
	public static class StoreScreenOpenedSerializer {
		/// <summary>
		/// A null event produces null, after the type key if embedType is true. Otherwise every
		/// member key is written, null members included.
		/// </summary>
		public static void Serialize (StoreScreenOpened x, StringBuilder sb, bool embedType) {
			if (embedType) {
				sb.Append ("\"StoreScreenOpened\":");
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
			sb.Append ("\"EnteredFrom\" : ");
			if (x.EnteredFrom != null) {
				sb.AppendFormat ("\"{0}\"", x.EnteredFrom);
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
		/// If the reader has not started, it advances once, and a null token then returns null.
		/// Otherwise EnteredFrom is always taken from the second value token, whatever its property
		/// is named.
		/// </summary>
		public static StoreScreenOpened Deserialize (JsonTextReader reader) {
			if (reader.TokenType == JsonToken.None) {
				reader.Read ();
			}
			if (reader.TokenType == JsonToken.Null) {
				return null;
			}
			StoreScreenOpened o = new StoreScreenOpened ();

			reader.Read ();
			reader.Read ();
			o.ShopType = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.EnteredFrom = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			reader.Read ();
			o.Timestamp = reader.Value != null ? reader.Value.ToString () : null;
			reader.Read ();
			return o;
		}
	}
}
