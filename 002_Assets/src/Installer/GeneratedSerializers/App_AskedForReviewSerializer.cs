/*
 * Writes an App_AskedForReview as JSON object text into a StringBuilder and rebuilds one from a
 * Newtonsoft JsonTextReader. Serialize emits ButtonPressed, TotalStarsEarned and Timestamp in that
 * fixed order, each as a quoted string or the null literal. Deserialize reads the values back
 * purely by position, so both methods must keep the same property order.
 */
using Newtonsoft.Json;
using System.Text;
using Generated;





namespace Generated
{
    public static class App_AskedForReviewSerializer
    {
        /// <summary>
        /// Appends to sb without clearing it. Example: ButtonPressed "Yes", TotalStarsEarned null
        /// and Timestamp "t" give {"ButtonPressed" : "Yes","TotalStarsEarned" : null,"Timestamp" :
        /// "t"}.
        /// </summary>
        public static void Serialize (App_AskedForReview x, StringBuilder sb, bool embedType)
        {
            if (embedType)
            {
                sb.Append ("\"App_AskedForReview\":");
            }
            if (x == null)
            {
                sb.Append ("null");
                return;
            }
            sb.Append ("{");
            sb.Append ("\"ButtonPressed\" : ");
            if (x.ButtonPressed != null)
            {
                sb.AppendFormat ("\"{0}\"", x.ButtonPressed);
            }
            else
            {
                sb.Append ("null");
            }
            sb.Append (",");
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
        /// Leaves the reader on the object's closing token. On a JSON null it returns null with the
        /// reader still on that Null token.
        /// </summary>
        public static App_AskedForReview Deserialize (Newtonsoft.Json.JsonTextReader reader)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read ();
            }
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                return null;
            }

            var __r = new App_AskedForReview ();

            // The first Read moves from the start of the object onto the property name, and the
            // second onto its value; names are never compared.
            reader.Read ();
            reader.Read ();
            __r.ButtonPressed = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.TotalStarsEarned = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            reader.Read ();
            __r.Timestamp = reader.Value == null ? null : reader.Value.ToString ();
            reader.Read ();
            return __r;
        }
    }
}
