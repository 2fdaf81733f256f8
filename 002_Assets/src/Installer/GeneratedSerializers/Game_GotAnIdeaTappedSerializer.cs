/*
 * Converts a Game_GotAnIdeaTapped to JSON text and back. TotalStarsEarned, MailAvailable and
 * Timestamp are appended in that order as quoted strings or null, and Deserialize reads three
 * values back from a JsonTextReader in the same order, so the two methods must change together.
 */
using Newtonsoft.Json;
using System.Text;
using Generated;





namespace Generated
{
    public static class Game_GotAnIdeaTappedSerializer
    {
        /// <summary>
        /// Example: MailAvailable "True" with the other two fields null yields {"TotalStarsEarned"
        /// : null,"MailAvailable" : "True","Timestamp" : null}.
        /// </summary>
        public static void Serialize (Game_GotAnIdeaTapped x, StringBuilder sb, bool embedType)
        {
            if (embedType)
            {
                sb.Append ("\"Game_GotAnIdeaTapped\":");
            }
            if (x == null)
            {
                sb.Append ("null");
                return;
            }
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
            sb.Append ("\"MailAvailable\" : ");
            if (x.MailAvailable != null)
            {
                sb.AppendFormat ("\"{0}\"", x.MailAvailable);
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
        /// Returns null on a JSON null token; otherwise it builds a new object. Since each value
        /// goes through ToString, "True" comes back as the string "True", not as a boolean.
        /// </summary>
        public static Game_GotAnIdeaTapped Deserialize (Newtonsoft.Json.JsonTextReader reader)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read ();
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }

            var __r = new Game_GotAnIdeaTapped ();

            reader.Read ();
            reader.Read ();
            __r.TotalStarsEarned = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.MailAvailable = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Timestamp = reader.Value == null ? null : reader.Value.ToString ();
            // Ends on the closing brace of the object.
            reader.Read ();
            return __r;
        }
    }
}
