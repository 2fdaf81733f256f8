/*
 * On Awake, initialises FlurryPlugin with the serialized API key and device identifier, then
 * registers a nested logger that forwards each event's name and JSON to the plugin.
 */
using UnityEngine;

public class FlurryLogger : MonoBehaviour
{
	[SerializeField]
	private string m_apiKey;

	private FlurryLogger.EventLogger m_logger = new FlurryLogger.EventLogger();

	private class EventLogger : AnalyticsManager.IEventLogger
	{
		public EventLogger()
		{
		}

		public void LogEvent(string eventTypeName, string eventJson)
		{
			FlurryPlugin.LogFlurryEvent(eventTypeName, eventJson);
		}
	}

	private void Awake()
	{
		FlurryPlugin.InitialiseFlurry(this.m_apiKey, SystemInfo.deviceUniqueIdentifier, 0, null, true);
		AnalyticsManager.EventLoggers.Add(this.m_logger);
	}
}
