/*
 * Writes and reads the logout-click event as a one-property JSON object whose Timestamp is a
 * quoted string or null. Deserialize mirrors the null handling, returning null for a JSON null,
 * and reads Timestamp by position.
 */
using System.Text;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UnityEngine;

namespace Generated
{
	public static class Game_FacebookLogoutClickedSerializer
	{
		public static void Serialize(Game_FacebookLogoutClicked x, StringBuilder sb, bool embedType)
		{
			if(embedType)
			{
				sb.Append("\"Game_FacebookLogoutClicked\":");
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

		public static Game_FacebookLogoutClicked Deserialize(JsonTextReader reader)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read(); 
			}
			
			if(reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			
			Game_FacebookLogoutClicked ret = new Game_FacebookLogoutClicked();
			
			reader.Read();//startobject
			// This read lands on the Timestamp value; the following read leaves the reader on
			// EndObject.
			reader.Read();
			
			ret.Timestamp = reader.Value == null ? null : reader.Value.ToString();
			reader.Read();//endobject
			
			return ret;
		}
	}
}
