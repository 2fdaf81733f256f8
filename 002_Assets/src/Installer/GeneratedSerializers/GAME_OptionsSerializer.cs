/*
 * Reads and writes GAME_Options as a flat JSON object: Hand, Tilt, Sound, SteeringMethod, SubID
 * and Timestamp, each a string or null. Serialize builds the text by appending to a StringBuilder
 * that the caller keeps. Deserialize fills a new GAME_Options by stepping a JsonTextReader through
 * the pairs in the same order, relying on position rather than names.
 */
using Newtonsoft.Json;
using System.Text;
using Generated;





namespace Generated
{
    public static class GAME_OptionsSerializer
    {
        /// <summary>
        /// Example: Hand "a", Tilt null, Sound "b", SteeringMethod "c", SubID "1" and Timestamp "t"
        /// produce {"Hand" : "a","Tilt" : null,"Sound" : "b","SteeringMethod" : "c","SubID" :
        /// "1","Timestamp" : "t"}.
        /// </summary>
        public static void Serialize (GAME_Options x, StringBuilder sb, bool embedType)
        {
            if (embedType)
            {
                sb.Append ("\"GAME_Options\":");
            }
            // Returning here after the null literal keeps the output a single JSON value, with no
            // braces around it.
            if (x == null)
            {
                sb.Append ("null");
                return;
            }
            sb.Append ("{");
            sb.Append ("\"Hand\" : ");
            if (x.Hand != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Hand);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"Tilt\" : ");
            if (x.Tilt != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Tilt);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"Sound\" : ");
            if (x.Sound != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Sound);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"SteeringMethod\" : ");
            if (x.SteeringMethod != null)
            {
                sb.AppendFormat ("\"{0}\"", x.SteeringMethod);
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
        /// Returns null, without advancing, when the reader sits on a JSON null; otherwise it
        /// finishes on the object's closing brace.
        /// </summary>
        public static GAME_Options Deserialize (Newtonsoft.Json.JsonTextReader reader)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read ();
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }

            var __r = new GAME_Options ();

            reader.Read ();
            reader.Read ();
            // A JSON null value has a null reader.Value, so the field is set to null rather than
            // to an empty string.
            __r.Hand = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Tilt = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Sound = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.SteeringMethod = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.SubID = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Timestamp = reader.Value == null ? null : reader.Value.ToString ();
            // Without this read the reader would stay on Timestamp's value instead of at the
            // object's end.
            reader.Read ();
            return __r;
        }
    }
}
