/*
 * Handles JSON text for Game_CollectionStats, whose ten properties run from TotalUnlocks and
 * TotalNew, through the Car, Team and Track unlock and new values, to SubID and Timestamp.
 * Serialize emits every property in a fixed order, each quoted or null. Deserialize relies on that
 * exact order, stepping a JsonTextReader two tokens per property with no name check. Because every
 * value travels as a quoted string, Deserialize hands the counts back as strings, not numbers.
 */
using Newtonsoft.Json;
using System.Text;
using Generated;





namespace Generated
{
    public static class Game_CollectionStatsSerializer
    {
        /// <summary>
        /// sb is only appended to, so several objects can be written one after another into one
        /// builder; the caller adds any separators between them.
        /// </summary>
        public static void Serialize (Game_CollectionStats x, StringBuilder sb, bool embedType)
        {
            if (embedType)
            {
                sb.Append ("\"Game_CollectionStats\":");
            }
            if (x == null)
            {
                sb.Append ("null");
                return;
            }
            // Example: a TotalUnlocks whose string form is 3 appears as "TotalUnlocks" : "3",
            // keeping the quotes even for numeric values.
            sb.Append ("{");
            sb.Append ("\"TotalUnlocks\" : ");
            if (x.TotalUnlocks != null)
            {
                sb.AppendFormat ("\"{0}\"", x.TotalUnlocks);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"TotalNew\" : ");
            if (x.TotalNew != null)
            {
                sb.AppendFormat ("\"{0}\"", x.TotalNew);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"CarUnlocks\" : ");
            if (x.CarUnlocks != null)
            {
                sb.AppendFormat ("\"{0}\"", x.CarUnlocks);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"TeamUnlocks\" : ");
            if (x.TeamUnlocks != null)
            {
                sb.AppendFormat ("\"{0}\"", x.TeamUnlocks);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"TrackUnlocks\" : ");
            if (x.TrackUnlocks != null)
            {
                sb.AppendFormat ("\"{0}\"", x.TrackUnlocks);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            // CarNew, TeamNew and TrackNew follow all three Unlocks properties. Deserialize reads
            // them in this same order, so the sequence here cannot be regrouped on one side alone.
            sb.Append ("\"CarNew\" : ");
            if (x.CarNew != null)
            {
                sb.AppendFormat ("\"{0}\"", x.CarNew);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"TeamNew\" : ");
            if (x.TeamNew != null)
            {
                sb.AppendFormat ("\"{0}\"", x.TeamNew);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"TrackNew\" : ");
            if (x.TrackNew != null)
            {
                sb.AppendFormat ("\"{0}\"", x.TrackNew);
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
        /// Starting from a fresh reader on {"TotalUnlocks" : "3",...}, the first Read lands on the
        /// brace and each later pair of reads lands on a value. After ten pairs and one final read,
        /// the reader sits on the closing brace.
        /// </summary>
        public static Game_CollectionStats Deserialize (Newtonsoft.Json.JsonTextReader reader)
        {
            // When the caller has already read up to the opening brace, this check is skipped and
            // parsing starts from there.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read ();
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }

            var __r = new Game_CollectionStats ();

            reader.Read ();
            reader.Read ();
            // For the example above, reader.Value holds "3" here; a null token leaves the field
            // null.
            __r.TotalUnlocks = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.TotalNew = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.CarUnlocks = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.TeamUnlocks = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.TrackUnlocks = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.CarNew = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.TeamNew = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.TrackNew = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.SubID = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Timestamp = reader.Value == null ? null : reader.Value.ToString ();
            // Steps off the Timestamp value so that the caller's next Read moves past this object.
            reader.Read ();
            return __r;
        }
    }
}
