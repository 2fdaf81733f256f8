/*
 * Serializes and deserializes GAME_CollectionNewUnlock as JSON objects of five string-valued
 * properties: TotalStarsEarned, UnlockCategory, UnlockID, SubID and Timestamp. Serialize appends
 * them to a StringBuilder in that order, and Deserialize reads them back from a JsonTextReader by
 * position. Reordering, adding or removing a property must therefore be done identically in both
 * methods.
 */
using Newtonsoft.Json;
using System.Text;
using Generated;





namespace Generated
{
    public static class GAME_CollectionNewUnlockSerializer
    {
        /// <summary>
        /// A property whose value is null is written as the bare null literal, not as a quoted
        /// empty string, so null and "" stay distinct after a round trip.
        /// </summary>
        public static void Serialize (GAME_CollectionNewUnlock x, StringBuilder sb, bool embedType)
        {
            if (embedType)
            {
                sb.Append ("\"GAME_CollectionNewUnlock\":");
            }
            if (x == null)
            {
                sb.Append ("null");
                return;
            }
            // Separators are fixed: a comma follows every property except the last, and the only
            // whitespace is the space on each side of each colon.
            sb.Append ("{");
            sb.Append ("\"TotalStarsEarned\" : ");
            if (x.TotalStarsEarned != null)
            {
                sb.AppendFormat ("\"{0}\"", x.TotalStarsEarned);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"UnlockCategory\" : ");
            if (x.UnlockCategory != null)
            {
                sb.AppendFormat ("\"{0}\"", x.UnlockCategory);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"UnlockID\" : ");
            if (x.UnlockID != null)
            {
                sb.AppendFormat ("\"{0}\"", x.UnlockID);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"SubID\" : ");
            if (x.SubID != null)
            {
                sb.AppendFormat ("\"{0}\"", x.SubID);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"Timestamp\" : ");
            if (x.Timestamp != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Timestamp);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append ("}");
        }

        /// <summary>
        /// Each value is read with reader.Value.ToString(), so a number token such as 7 in
        /// hand-written input still becomes the string "7".
        /// </summary>
        public static GAME_CollectionNewUnlock Deserialize (Newtonsoft.Json.JsonTextReader reader)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read ();
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }

            var __r = new GAME_CollectionNewUnlock ();

            // Two reads per property: one onto the name, one onto the value. Example: after
            // {"TotalStarsEarned" : "12", these reads leave Value at "12".
            reader.Read ();
            reader.Read ();
            __r.TotalStarsEarned = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.UnlockCategory = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.UnlockID = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.SubID = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Timestamp = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            return __r;
        }
    }
}
