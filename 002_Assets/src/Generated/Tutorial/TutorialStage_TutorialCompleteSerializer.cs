/*
 * Writes the tutorial-complete event as a JSON object whose only property, Timestamp, is quoted or
 * null, and reads it back from a JsonTextReader. Deserialize matches Serialize's null output and
 * takes whatever value follows the first key, without checking its name.
 */
using System.Text;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UnityEngine;

namespace Generated
{
	public static class TutorialStage_TutorialCompleteSerializer
	{
		public static void Serialize(TutorialStage_TutorialComplete x, StringBuilder sb, bool embedType)
		{
			if(embedType)
			{
				sb.Append("\"TutorialStage_TutorialComplete\":");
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

		public static TutorialStage_TutorialComplete Deserialize(JsonTextReader reader)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read(); 
			}
			
			if(reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			
			TutorialStage_TutorialComplete ret = new TutorialStage_TutorialComplete();
			
			reader.Read();//startobject
			reader.Read();
			
			ret.Timestamp = reader.Value == null ? null : reader.Value.ToString();
			// Moves from the Timestamp value onto EndObject.
			reader.Read();//endobject
			
			return ret;
		}
	}
}
