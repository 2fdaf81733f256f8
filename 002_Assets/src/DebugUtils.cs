/*
 * Routes diagnostic messages from static helpers to up to three sinks: an in-game ConsoleScript,
 * the Unity log and an in-memory text buffer. The log methods format their arguments and pass them
 * to a private Log, which stamps the UTC time and filters by report level. LogToSink then writes
 * the message to each enabled sink. Asserts take a separate path that skips level filtering and
 * the buffer, and can also raise a popup. All state is static and gets its defaults in the static
 * constructor.
 */
using UnityEngine;
using System;
using System.Text;
public class DebugUtils
{
  /// <summary>
  /// Cached result of the scene search in DebugConsole; stays null until a ConsoleScript is found.
  /// </summary>
  private static ConsoleScript m_debugConsole;
  private static DebugUtils.ReportLevel m_reportLevel;
  private static bool m_isConsoleLogEnabled;
  private static bool m_isUnityLogEnabled;
  private static bool m_isBufferLogEnabled;
  private static bool m_displayAssertsVisually;
  /// <summary>
  /// When set, Log treats the report level as ErrorWarningDebug, and LogToSink writes to the Unity
  /// log even if IsUnityLogEnabled is false.
  /// </summary>
  private static bool m_debugLogOverride;
  private static StringBuilder m_debugBuffer;
  private static readonly Color c_defaultColor;
  private static readonly Color c_errorColor;
  private static readonly Color c_warningColor;
  public static DebugUtils.ReportLevel Level
  {
    get
    {
      return DebugUtils.m_reportLevel;
    }
    set
    {
      DebugUtils.m_reportLevel = value;
    }
  }

  public static bool IsConsoleLogEnabled
  {
    get
    {
      return DebugUtils.m_isConsoleLogEnabled;
    }
    set
    {
      DebugUtils.m_isConsoleLogEnabled = value;
    }
  }

  public static bool IsUnityLogEnabled
  {
    get
    {
      return DebugUtils.m_isUnityLogEnabled;
    }
    set
    {
      DebugUtils.m_isUnityLogEnabled = value;
    }
  }

  public static bool IsBufferLogEnabled
  {
    get
    {
      return DebugUtils.m_isBufferLogEnabled;
    }
    set
    {
      DebugUtils.m_isBufferLogEnabled = value;
    }
  }

  public static bool DebugLogOverride
  {
    get
    {
      return DebugUtils.m_debugLogOverride;
    }
    set
    {
      DebugUtils.m_debugLogOverride = value;
    }
  }

  /// <summary>
  /// Returns everything appended while buffering was enabled; the buffer is static, so every
  /// instance sees the same text.
  /// </summary>
  public string BufferLog
  {
    get
    {
      return DebugUtils.m_debugBuffer.ToString();
    }
  }

  public DebugUtils()
  {
  }

  /// <summary>
  /// Passes false as the comparison, so this overload always fires as a non-fatal assert.
  /// </summary>
  public static void Assert(string message, params object[] messageArgs)
  {
    DebugUtils.Assert(false, message, false, messageArgs);
  }

  public static void Assert(bool comparison, string message, params object[] messageArgs)
  {
    DebugUtils.Assert(comparison, message, false, messageArgs);
  }

  public static void FatalAssert(string message, params object[] messageArgs)
  {
    DebugUtils.Assert(false, message, true, messageArgs);
  }

  public static void FatalAssert(bool comparison, string message, params object[] messageArgs)
  {
    DebugUtils.Assert(comparison, message, true, messageArgs);
  }

  /// <summary>
  /// Acts only when comparison is false. The message always goes through string.Format, so literal
  /// braces must be doubled even with no arguments, or Format throws. The final text is the UTC
  /// time, then the quoted message and the fatal flag.
  /// </summary>
  private static void Assert(bool comparison, string message, bool fatal, params object[] messageArgs)
  {
    if (!comparison)
    {
      string text = string.Format(message, messageArgs);
      string assertText = string.Format("{2} - ASSERT FIRED: \"{0}\"; Fatal = {1}", new object[]
      {
        text,
        fatal.ToString(),
        DateTime.UtcNow
      });
      // The popup needs both the visual flag and a valid manager; the log writes below happen
      // either way.
      if (DebugUtils.m_displayAssertsVisually && AssertPopupManager.IsValid)
      {
        AssertPopupManager.Instance.CreateAssertPopup(assertText);
      }
      // Asserts bypass the report level and the IsUnityLogEnabled flag. A non-fatal assert always
      // goes to the Unity warning log and the console in yellow, and a fatal one to the error log
      // in red. Neither reaches the buffer.
      if (!fatal)
      {
        DebugUtils.LogToConsole(assertText, DebugUtils.c_warningColor);
        Debug.LogWarning(assertText);
      }
      else
      {
        DebugUtils.LogToConsole(assertText, DebugUtils.c_errorColor);
        Debug.LogError(assertText);
      }
    }
  }

  /// <summary>
  /// A call with only a string binds to the single-string overload below and is not formatted; this
  /// overload formats first, so braces in format follow string.Format rules.
  /// </summary>
  public static void LogDebug(string format, params object[] parameters)
  {
    DebugUtils.LogDebug(string.Format(format, parameters));
  }

  public static void LogDebug(string message)
  {
    DebugUtils.Log(DebugUtils.LogLevel.Debug, message);
  }

  public static void LogWarn(string format, params object[] parameters)
  {
    DebugUtils.LogWarn(string.Format(format, parameters));
  }

  public static void LogWarn(string message)
  {
    DebugUtils.Log(DebugUtils.LogLevel.Warning, message);
  }

  public static void LogError(string format, params object[] parameters)
  {
    DebugUtils.LogError(string.Format(format, parameters));
  }

  public static void LogError(string message)
  {
    DebugUtils.Log(DebugUtils.LogLevel.Error, message);
  }

  public static void LogFatal(string format, params object[] parameters)
  {
    DebugUtils.LogFatal(string.Format(format, parameters));
  }

  /// <summary>
  /// Passes LogLevel.Error, so fatal messages are filtered and colored exactly like LogError.
  /// </summary>
  public static void LogFatal(string message)
  {
    DebugUtils.Log(DebugUtils.LogLevel.Error, message);
  }

  /// <summary>
  /// Stamps the UTC time, then filters by level. With the default ErrorWarning, LogWarn reaches the
  /// sinks and LogDebug is dropped. With Error, only LogError and LogFatal pass. None matches no
  /// case, so nothing is logged.
  /// </summary>
  private static void Log(DebugUtils.LogLevel logLevel, string message)
  {
    DebugUtils.ReportLevel reportLevel;
    if (DebugUtils.m_debugLogOverride)
    {
      reportLevel = DebugUtils.ReportLevel.ErrorWarningDebug;
    }
    else
    {
      reportLevel = DebugUtils.m_reportLevel;
    }
    message = string.Format("{0} - {1}", DateTime.UtcNow, message);
    switch (reportLevel)
    {
      case DebugUtils.ReportLevel.ErrorWarningDebug:
      {
        DebugUtils.LogToSink(logLevel, message);
        break;
      }
      case DebugUtils.ReportLevel.ErrorWarning:
      {
        if (logLevel != DebugUtils.LogLevel.Debug)
        {
          DebugUtils.LogToSink(logLevel, message);
        }
        break;
      }
      case DebugUtils.ReportLevel.Error:
      {
        if (logLevel == DebugUtils.LogLevel.Error)
        {
          DebugUtils.LogToSink(logLevel, message);
        }
        break;
      }
    }
  }

  /// <summary>
  /// Each sink is checked on its own, so a message can reach any combination of console, Unity log
  /// and buffer, or none of them. Console color follows the level: red for errors, yellow for
  /// warnings, white otherwise.
  /// </summary>
  private static void LogToSink(DebugUtils.LogLevel logLevel, string message)
  {
    Color color;
    if (DebugUtils.m_isConsoleLogEnabled)
    {
      switch (logLevel)
      {
        case DebugUtils.LogLevel.Error:
        {
          color = DebugUtils.c_errorColor;
          break;
        }
        case DebugUtils.LogLevel.Warning:
        {
          color = DebugUtils.c_warningColor;
          break;
        }
        default:
        {
          color = DebugUtils.c_defaultColor;
          break;
        }
      }
      DebugUtils.LogToConsole(message, color);
    }
    if ((DebugUtils.m_isUnityLogEnabled || DebugUtils.m_debugLogOverride))
    {
      switch (logLevel)
      {
        case DebugUtils.LogLevel.Error:
        {
          Debug.LogError(message);
          break;
        }
        case DebugUtils.LogLevel.Warning:
        {
          Debug.LogWarning(message);
          break;
        }
        default:
        {
          Debug.Log(message);
          break;
        }
      }
    }
    if (DebugUtils.m_isBufferLogEnabled)
    {
      DebugUtils.m_debugBuffer.AppendLine(message);
    }
  }

  /// <summary>
  /// Searches the scene only while the cache is null, so with no console present every access runs
  /// a fresh FindObjectOfType.
  /// </summary>
  public static ConsoleScript DebugConsole
  {
    get
    {
      if (DebugUtils.m_debugConsole == null)
      {
        DebugUtils.m_debugConsole = UnityEngine.Object.FindObjectOfType(typeof(ConsoleScript)) as ConsoleScript;
      }
      return DebugUtils.m_debugConsole;
    }
  }

  private static void LogToConsole(string debugMessage)
  {
    DebugUtils.LogToConsole(debugMessage, DebugUtils.c_defaultColor);
  }

  private static void LogToConsole(string debugMessage, Color logColor)
  {
    // With no ConsoleScript in the scene, console output is silently skipped. The getter is read
    // twice here, so a missing console means two scene searches per message.
    if (DebugUtils.DebugConsole != null)
    {
      DebugUtils.DebugConsole.Print(debugMessage, logColor);
    }
  }

  /// <summary>
  /// Defaults: errors and warnings are reported, console output is on, the Unity log and buffer are
  /// off, and assert popups are on.
  /// </summary>
  static DebugUtils()
  {
    DebugUtils.m_reportLevel = DebugUtils.ReportLevel.ErrorWarning;
    DebugUtils.m_isConsoleLogEnabled = true;
    DebugUtils.m_isUnityLogEnabled = false;
    DebugUtils.m_isBufferLogEnabled = false;
    DebugUtils.m_displayAssertsVisually = true;
    DebugUtils.m_debugLogOverride = false;
    DebugUtils.m_debugBuffer = new StringBuilder();
    DebugUtils.c_defaultColor = Color.white;
    DebugUtils.c_errorColor = Color.red;
    DebugUtils.c_warningColor = Color.yellow;
  }

  /// <summary>
  /// Severity of a single message, checked against ReportLevel in Log.
  /// </summary>
  private enum LogLevel
  {
    Debug = 0,
    Warning = 1,
    Error = 2,
    Fatal = 3
  }

  /// <summary>
  /// Threshold used by Log; each step up admits one more severity, from None (nothing) to
  /// ErrorWarningDebug (everything).
  /// </summary>
  public enum ReportLevel
  {
    None = 0,
    Error = 1,
    ErrorWarning = 2,
    ErrorWarningDebug = 3
  }
}
