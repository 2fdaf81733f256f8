/*
 * Converts an App_Event to JSON object text and back. Serialize writes eight properties, from
 * EntersSH to Timestamp, as quoted strings or null into a caller-supplied StringBuilder.
 * Deserialize walks a JsonTextReader through the same eight name/value pairs in the same order and
 * copies each value into a new App_Event as a string. The two methods share no state, only the
 * property order, which must match in both.
 */
using Newtonsoft.Json;
using System.Text;
using Generated;





namespace Generated
{
    public static class App_EventSerializer
    {
        /// <summary>
        /// With embedType the output is a key/value pair such as "App_Event":{...} rather than a
        /// bare object. The caller must therefore supply the surrounding braces and any commas
        /// between pairs.
        /// </summary>
        public static void Serialize (App_Event x, StringBuilder sb, bool embedType)
        {
            if (embedType)
            {
                sb.Append ("\"App_Event\":");
            }
            // A null event still yields valid JSON: the null literal, placed after the type-name
            // key when embedType is set.
            if (x == null)
            {
                sb.Append ("null");
                return;
            }
            sb.Append ("{");
            sb.Append ("\"EntersSH\" : ");
            // Each field is written as a quoted string through its string form, so a non-null
            // field always reads back as a string, never as a JSON number or boolean.
            if (x.EntersSH != null)
            {
                sb.AppendFormat ("\"{0}\"", x.EntersSH);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"Paused\" : ");
            if (x.Paused != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Paused);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"IsHospitable\" : ");
            if (x.IsHospitable != null)
            {
                sb.AppendFormat ("\"{0}\"", x.IsHospitable);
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
            sb.Append ("\"Threshold\" : ");
            if (x.Threshold != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Threshold);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"Duration\" : ");
            if (x.Duration != null)
            {
                sb.AppendFormat ("\"{0}\"", x.Duration);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
            sb.Append ("\"IsCustomizable\" : ");
            if (x.IsCustomizable != null)
            {
                sb.AppendFormat ("\"{0}\"", x.IsCustomizable);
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
        /// Expects the reader to be before the first token or on the object's opening brace. Any
        /// type-name key written with embedType must already have been consumed by the caller.
        /// </summary>
        public static App_Event Deserialize (Newtonsoft.Json.JsonTextReader reader)
        {
            // A fresh reader reports None until its first Read, so this step moves it onto the
            // opening brace or a null literal.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read ();
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }

            var __r = new App_Event ();

            reader.Read ();
            reader.Read ();
            __r.EntersSH = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Paused = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.IsHospitable = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.SubID = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Threshold = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Duration = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.IsCustomizable = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Timestamp = reader.Value == null ? null : reader.Value.ToString ();
            // Moves past the last value onto the closing brace, leaving the reader ready for
            // whatever follows the object.
            reader.Read ();
            return __r;
        }
    }
}
