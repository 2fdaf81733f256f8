/*
 * Serializes the tutorial track-selection event into a caller-supplied StringBuilder and parses it
 * back from a JsonTextReader. The object has only Timestamp, written as a quoted string or null
 * and read by position.
 */
using System.Text;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UnityEngine;

namespace Generated
{
	public static class TutorialStage_TutorialTrackSelectedSerializer
	{
		public static void Serialize(TutorialStage_TutorialTrackSelected x, StringBuilder sb, bool embedType)
		{
			if(embedType)
			{
				// The type name becomes a property key, so the output belongs inside an enclosing
				// JSON object.
				sb.Append("\"TutorialStage_TutorialTrackSelected\":");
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

		public static TutorialStage_TutorialTrackSelected Deserialize(JsonTextReader reader)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read(); 
			}
			
			if(reader.TokenType == JsonToken.Null)
			{
				return null;
			}
			
			TutorialStage_TutorialTrackSelected ret = new TutorialStage_TutorialTrackSelected();
			
			reader.Read();//startobject
			reader.Read();
			
			ret.Timestamp = reader.Value == null ? null : reader.Value.ToString();
			reader.Read();//endobject
			
			return ret;
		}
	}
}
