/*
 * Produces and parses JSON object text for SocialShareEvent, which carries ten properties from
 * SubID through ShareID, Method, Result, CurrentApplicationState, TimeSinceSessionStart, Source
 * and the two bonus-star values to Timestamp. Serialize appends them in a fixed order to a
 * caller's StringBuilder, each quoted or null. Deserialize reads a JsonTextReader in the same
 * order, skipping names and keeping each value as a string. Changing the order on one side alone
 * breaks the pairing.
 */
using System.Text;

namespace Generated
{
    public static class SocialShareEventSerializer
    {
        /// <summary>
        /// Example: with only ShareID "a" and Method "m" set, the output begins {"SubID" :
        /// null,"ShareID" : "a","Method" : "m", and every later property is null.
        /// </summary>
        public static void Serialize (SocialShareEvent x, StringBuilder sb, bool embedType)
        {
            if (embedType)
            {
                sb.Append ("\"SocialShareEvent\":");
            }
            // No braces are written for a null object, so the output is the single null literal.
            if (x == null)
            {
                sb.Append ("null");
                return;
            }
            sb.Append ("{");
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
            sb.Append ("\"ShareID\" : ");
            if (x.ShareID != null)
            {
                sb.AppendFormat ("\"{0}\"", x.ShareID);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"Method\" : ");
            if (x.Method != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Method);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"Result\" : ");
            if (x.Result != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Result);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"CurrentApplicationState\" : ");
            if (x.CurrentApplicationState != null)
            {
                sb.AppendFormat ("\"{0}\"", x.CurrentApplicationState);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"TimeSinceSessionStart\" : ");
            if (x.TimeSinceSessionStart != null)
            {
                sb.AppendFormat ("\"{0}\"", x.TimeSinceSessionStart);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"Source\" : ");
            if (x.Source != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Source);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            // BonusStarsAwarded and TotalBonusStars sit next to each other here and in
            // Deserialize. Both are quoted, so a value whose string form is 3 is written as "3".
            sb.Append ("\"BonusStarsAwarded\" : ");
            if (x.BonusStarsAwarded != null)
            {
                sb.AppendFormat ("\"{0}\"", x.BonusStarsAwarded);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"TotalBonusStars\" : ");
            if (x.TotalBonusStars != null)
            {
                sb.AppendFormat ("\"{0}\"", x.TotalBonusStars);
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
        /// Returns null, without moving the reader, on a JSON null; otherwise it fills a new object
        /// and stops on its closing brace.
        /// </summary>
        public static SocialShareEvent Deserialize (Newtonsoft.Json.JsonTextReader reader)
        {
            // A reader that has not yet read anything reports None; one Read brings it to the
            // opening brace or to the null literal.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read ();
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }

            var __r = new SocialShareEvent ();

            reader.Read ();
            reader.Read ();
            // Example: on {"SubID" : null,... the value token is a JSON null, so reader.Value is
            // null and SubID stays null.
            __r.SubID = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.ShareID = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Method = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Result = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.CurrentApplicationState = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.TimeSinceSessionStart = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Source = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            // Reads the quoted "3" back as the string "3".
            __r.BonusStarsAwarded = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.TotalBonusStars = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Timestamp = reader.Value == null ? null : reader.Value.ToString ();
            // Final read onto the closing brace; the reader is not moved beyond the object.
            reader.Read ();
            return __r;
        }
    }
}
