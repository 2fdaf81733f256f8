/*
 * Writes HOST_GameCenterConnection as a JSON object of SubID, Authenticated, Model and Timestamp,
 * in that order, and reads it back from a JsonTextReader by position. Every value travels as a
 * quoted string or null, so Deserialize returns strings for all four.
 */
using System.Text;

namespace Generated
{
    public static class HOST_GameCenterConnectionSerializer
    {
        /// <summary>
        /// Example: SubID "7", Authenticated "False", Model null and Timestamp "t" give {"SubID" :
        /// "7","Authenticated" : "False","Model" : null,"Timestamp" : "t"}.
        /// </summary>
        public static void Serialize (HOST_GameCenterConnection x, StringBuilder sb, bool embedType)
        {
            if (embedType)
            {
                sb.Append ("\"HOST_GameCenterConnection\":");
            }
            // For a null object only null is written, after the type-name key when embedType is
            // set.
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
            sb.Append ("\"Authenticated\" : ");
            if (x.Authenticated != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Authenticated);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"Model\" : ");
            if (x.Model != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Model);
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
        /// Returns null, leaving the reader on that null token, when the input is a JSON null. For
        /// an object it uses two reads per property and a final read onto the closing brace.
        /// </summary>
        public static HOST_GameCenterConnection Deserialize (Newtonsoft.Json.JsonTextReader reader)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read ();
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }

            var __r = new HOST_GameCenterConnection ();

            reader.Read ();
            reader.Read ();
            __r.SubID = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            // A JSON null here gives a null reader.Value, so Authenticated stays null instead of
            // becoming an empty string.
            __r.Authenticated = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Model = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Timestamp = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            return __r;
        }
    }
}
