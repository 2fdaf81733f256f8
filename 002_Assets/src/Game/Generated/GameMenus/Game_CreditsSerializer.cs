/*
 * Converts Game_CreditsOpened and Game_CreditsDismissed to and from JSON. Serialize appends a
 * hand-built object to a shared StringBuilder, and Deserialize walks a JsonTextReader token by
 * token. Each property is written as a quoted string or as null, and read back by position, so
 * input must list properties in exactly the order Serialize writes them.
 */
using System.Text;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UnityEngine;

namespace Generated
{
	public static class Game_CreditsOpenedSerializer
	{
		public static void Serialize(Game_CreditsOpened x, StringBuilder sb, bool embedType)
		{
			if(embedType)
			{
				// With embedType the output is a name-value pair rather than a bare value, so the
				// caller must place it inside an enclosing object.
				sb.Append("\"Game_CreditsOpened\":");
			}

			if(x == null)
			{
				sb.Append("null");
				return;
			}
			
			sb.Append("{");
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

		public static Game_CreditsOpened Deserialize(JsonTextReader reader)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read(); 
			}
			
			if(reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			
			Game_CreditsOpened ret = new Game_CreditsOpened();
			
			// The reader now sits on StartObject; this read moves to the property name and the
			// next one onto its value.
			reader.Read();//startobject
			reader.Read();
			
			ret.Timestamp = reader.Value == null ? null : reader.Value.ToString();
			reader.Read();//endobject
			
			return ret;
		}
	}

	public static class Game_CreditsDismissedSerializer
	{
		public static void Serialize(Game_CreditsDismissed x, StringBuilder sb, bool embedType)
		{
			if(embedType)
			{
				sb.Append("\"Game_CreditsDismissed\":");
			}

			if(x == null)
			{
				sb.Append("null");
				return;
			}
			
			sb.Append("{");
			sb.Append("\"Duration\" : ");
			if(x.Duration != null)
			{
				sb.AppendFormat("\"{0}\"", x.Duration);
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

		public static Game_CreditsDismissed Deserialize(JsonTextReader reader)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read(); 
			}
			
			if(reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			
			Game_CreditsDismissed ret = new Game_CreditsDismissed();
			
			reader.Read();//startobject
			reader.Read();
			
			ret.Duration = reader.Value == null ? null : reader.Value.ToString();
			// These reads step past the Duration value onto the Timestamp name and then onto its
			// value; property names are never checked.
			reader.Read();
			reader.Read();
			
			ret.Timestamp = reader.Value == null ? null : reader.Value.ToString();
			reader.Read();//endobject
			
			return ret;
		}
	}
}
