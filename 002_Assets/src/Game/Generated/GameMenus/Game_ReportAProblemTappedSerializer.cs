/*
 * Writes and reads the problem-report event as a JSON object of five string properties, in the
 * fixed order Device, OSVersion, TotalStarsEarned, MailAvailable, Timestamp. Each non-null value
 * is written quoted and each null as a bare JSON null. Deserialize reads values by position only,
 * so input must follow this order.
 */
using System.Text;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UnityEngine;

namespace Generated
{
	public static class Game_ReportAProblemTappedSerializer
	{
		public static void Serialize(Game_ReportAProblemTapped x, StringBuilder sb, bool embedType)
		{
			if(embedType)
			{
				sb.Append("\"Game_ReportAProblemTapped\":");
			}

			if(x == null)
			{
				sb.Append("null");
				return;
			}
			
			sb.Append("{");
			sb.Append("\"Device\" : ");
			if(x.Device != null)
			{
				sb.AppendFormat("\"{0}\"", x.Device);
			}
			else
			{
				sb.Append("null");
			}
			sb.Append(",");
			
			sb.Append("\"OSVersion\" : ");
			if(x.OSVersion != null)
			{
				sb.AppendFormat("\"{0}\"", x.OSVersion);
			}
			else
			{
				sb.Append("null");
			}
			sb.Append(",");
			
			sb.Append("\"TotalStarsEarned\" : ");
			if(x.TotalStarsEarned != null)
			{
				// Even a numeric-looking value such as 12 is emitted quoted, as "12", and
				// Deserialize reads it back as a string.
				sb.AppendFormat("\"{0}\"", x.TotalStarsEarned);
			}
			else
			{
				sb.Append("null");
			}
			sb.Append(",");
			
			sb.Append("\"MailAvailable\" : ");
			if(x.MailAvailable != null)
			{
				sb.AppendFormat("\"{0}\"", x.MailAvailable);
			}
			else
			{
				sb.Append("null");
			}
			sb.Append(",");
			
			sb.Append("\"Timestamp\" : ");
			if(x.Timestamp != null)
			{
				sb.AppendFormat("\"{0}\"", x.Timestamp);
			}
			else
			{
				sb.Append("null");
			}
			sb.Append("}");
		}

		public static Game_ReportAProblemTapped Deserialize(JsonTextReader reader)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read(); 
			}
			
			// A JSON null maps back to a null object, matching what Serialize writes for a null
			// event.
			if(reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			
			Game_ReportAProblemTapped ret = new Game_ReportAProblemTapped();
			
			reader.Read();//startobject
			reader.Read();
			
			ret.Device = reader.Value == null ? null : reader.Value.ToString();
			// Each pair of reads steps from the previous value over the next property name onto
			// its value, so every property costs two reads.
			reader.Read();
			reader.Read();
			
			ret.OSVersion = reader.Value == null ? null : reader.Value.ToString();
			reader.Read();
			reader.Read();
			
			ret.TotalStarsEarned = reader.Value == null ? null : reader.Value.ToString();
			reader.Read();
			reader.Read();
			
			ret.MailAvailable = reader.Value == null ? null : reader.Value.ToString();
			reader.Read();
			reader.Read();
			
			ret.Timestamp = reader.Value == null ? null : reader.Value.ToString();
			// Reached after the fifth value; leaves the reader on EndObject.
			reader.Read();//endobject
			
			return ret;
		}
	}
}
