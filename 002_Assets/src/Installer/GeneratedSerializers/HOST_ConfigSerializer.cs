/*
 * Serializes HOST_Config to JSON object text and parses it back. The nine properties (Device,
 * AudioOff, AudioRouting, UserMusic, FreeRAM, MbFree, MbTotal, SubID and Timestamp) are appended
 * to a StringBuilder in that order, each quoted or null. Deserialize reads them back from a
 * Newtonsoft JsonTextReader strictly by position. Only System.Text is imported, so the reader is
 * named with its full Newtonsoft.Json path.
 */
using System.Text;

namespace Generated
{
    public static class HOST_ConfigSerializer
    {
        /// <summary>
        /// With embedType the text starts with "HOST_Config": so that it can sit as one member
        /// inside a larger object the caller is writing.
        /// </summary>
        public static void Serialize (HOST_Config x, StringBuilder sb, bool embedType)
        {
            if (embedType)
            {
                sb.Append ("\"HOST_Config\":");
            }
            if (x == null)
            {
                sb.Append ("null");
                return;
            }
            sb.Append ("{");
            sb.Append ("\"Device\" : ");
            if (x.Device != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Device);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"AudioOff\" : ");
            if (x.AudioOff != null)
            {
                sb.AppendFormat ("\"{0}\"", x.AudioOff);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"AudioRouting\" : ");
            if (x.AudioRouting != null)
            {
                sb.AppendFormat ("\"{0}\"", x.AudioRouting);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"UserMusic\" : ");
            if (x.UserMusic != null)
            {
                sb.AppendFormat ("\"{0}\"", x.UserMusic);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"FreeRAM\" : ");
            // FreeRAM, MbFree and MbTotal go out as quoted strings like the others, so a value
            // whose string form is 512 is written as "512".
            if (x.FreeRAM != null)
            {
                sb.AppendFormat ("\"{0}\"", x.FreeRAM);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"MbFree\" : ");
            if (x.MbFree != null)
            {
                sb.AppendFormat ("\"{0}\"", x.MbFree);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"MbTotal\" : ");
            if (x.MbTotal != null)
            {
                sb.AppendFormat ("\"{0}\"", x.MbTotal);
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
            // Closes the object; no comma follows the last property.
            sb.Append ("}");
        }

        /// <summary>
        /// Precondition: the reader is before its first token or on the opening brace, and the
        /// object lists exactly these nine properties in Serialize's order, because names are
        /// skipped, not checked.
        /// </summary>
        public static HOST_Config Deserialize (Newtonsoft.Json.JsonTextReader reader)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read ();
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }

            var __r = new HOST_Config ();

            // Example: for {"Device" : "d",... the first Read reaches the Device name and the
            // second reaches its value "d".
            reader.Read ();
            reader.Read ();
            __r.Device = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.AudioOff = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.AudioRouting = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.UserMusic = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            // Yields text, not a number: "512" read here becomes the string "512".
            __r.FreeRAM = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.MbFree = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.MbTotal = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.SubID = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Timestamp = reader.Value == null ? null : reader.Value.ToString ();
            // Leaves the reader on the closing brace, after which the caller's next Read continues
            // past the object.
            reader.Read ();
            return __r;
        }
    }
}
