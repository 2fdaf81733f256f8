/*
 * Serializes an event with the generated serializer and sends the JSON to every registered logger.
 * The event name is the static type name of T. A serialization failure is logged and the event is
 * dropped.
 */
using System;
using System.Collections.Generic;
using Lordatec.Serialization;
using UnityEngine;

/// <summary>
/// AnalyticsManager used for logging events.
/// </summary>
public static class AnalyticsManager
{
    public interface IEventLogger
    {
        void LogEvent(string eventTypeName, string eventJson);
    }

    /// <summary>
    /// Callers register and remove loggers directly on this set.
    /// </summary>
    public static HashSet<IEventLogger> EventLoggers { get { return sm_eventLoggers; } }
    private static HashSet<IEventLogger> sm_eventLoggers = new HashSet<IEventLogger>();
    private static IJsonSerializer sm_serializer;
    private static char[] _splitList = new char[] { ':' };

    static AnalyticsManager()
    {
        sm_serializer = new Generated.GeneratedSerializer();
    }

    public static void LogEvent<T>(T eventObj)
    {
        string json;
        try
        {
            json = sm_serializer.Serialize((object)eventObj);

        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            return;
        }

        // typeof(T) is the compile-time type, so an event passed through a base-typed variable is
        // named after the base type.
        SendEvent(typeof(T).Name, json);
    }

    private static void SendEvent(string eventTypeName, string jsonObj)
    {
        var jsonParam = jsonObj;
        if (PrecompiledJsonSerializer.EmbedTypesEnabled == true)
        {
            // Splits at the first colon only, so "X:{...}" gives the name X and the JSON {...},
            // even if the JSON contains colons.
            var pair = jsonObj.Split(_splitList, 2);

            DebugUtils.Assert(pair.Length == 2, "Improperly serialzed event, should always have type and params");

            eventTypeName = pair[0];
            jsonParam = pair[1];
        }

        foreach (var logger in sm_eventLoggers)
        {
            logger.LogEvent(eventTypeName, jsonParam);
        }
    }
}
