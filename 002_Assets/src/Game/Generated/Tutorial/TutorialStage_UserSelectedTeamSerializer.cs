/*
 * Converts the team-selection tutorial event to and from JSON with a single Timestamp string
 * property. Serialize writes the type name only when embedType is set. Deserialize expects the
 * reader on the object's first token or not yet started.
 */
using System.Text;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UnityEngine;

namespace Generated
{
	public static class TutorialStage_UserSelectedTeamSerializer
	{
		public static void Serialize(TutorialStage_UserSelectedTeam x, StringBuilder sb, bool embedType)
		{
			if(embedType)
			{
				sb.Append("\"TutorialStage_UserSelectedTeam\":");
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

		public static TutorialStage_UserSelectedTeam Deserialize(JsonTextReader reader)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read(); 
			}
			
			if(reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			
			TutorialStage_UserSelectedTeam ret = new TutorialStage_UserSelectedTeam();
			
			reader.Read();//startobject
			reader.Read();
			
			// A JSON null has a null Value, which maps back to a null Timestamp.
			ret.Timestamp = reader.Value != null ? reader.Value.ToString() : null;
			reader.Read();//endobject
			
			return ret;
		}
	}
}
