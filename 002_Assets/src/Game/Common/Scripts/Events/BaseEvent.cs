using System;
using System.Globalization;

/// <summary>
/// Base of the analytics events: every event is stamped with the (UTC) time it was made.
/// </summary>
public class BaseEvent
{
    public string Timestamp = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
}
