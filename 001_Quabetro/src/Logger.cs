/*
 * Sends all tracing through one static TraceSource named "Quabetro" at all levels, so the MEF-exported
 * instance and the static Alogger write to the same listeners. Errors use event id 0, information
 * 1 and warnings 2, and the format overloads build the text with string.Format first. The log
 * folder is found from the first FileLogTraceListener, and its subfolders are deleted on request
 * unless debug mode is on.
 */
#region

using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Quabetro.Infrastructure;
using Microsoft.VisualBasic.Logging;

#endregion

namespace Quabetro
{
  [Export(typeof(ILogger))]
  [Export(typeof(IGetFileLoggerDirectory))]
  internal class Logger: ILogger, IGetFileLoggerDirectory
  {
    static readonly TraceSource _traceSource = new TraceSource("Quabetro", SourceLevels.All);
    /// <summary>
    /// A shared instance for code that runs without MEF imports, such as the module filter.
    /// </summary>
    static readonly ILogger _theLogger = new Logger();

    public void TraceData(TraceEventType traceEventType, object data)
    {
      _traceSource.TraceData(traceEventType, 1, data);
    }

    public void TraceData(TraceEventType traceEventType, params object[] data)
    {
      _traceSource.TraceData(traceEventType, 1, data);
    }

    public void TraceError(string message)
    {
      _traceSource.TraceEvent(TraceEventType.Error, 0, message);
    }

    public void TraceError(string format, params object[] args)
    {
      TraceError(string.Format(format, args));
    }

    public void TraceInformation(string message)
    {
      _traceSource.TraceEvent(TraceEventType.Information, 1, message);
    }

    public void TraceInformation(string format, params object[] args)
    {
      TraceInformation(string.Format(format, args));
    }

    public void TraceWarning(string message)
    {
      _traceSource.TraceEvent(TraceEventType.Warning, 2, message);
    }

    public void TraceWarning(string format, params object[] args)
    {
      TraceWarning(string.Format(format, args));
    }

    public string GetDirectory()
    {
      // Goes two levels up from the log file. For example, C:\Logs\Run\app.log gives C:\Logs.
      // Returns null when no FileLogTraceListener is attached.
      return _traceSource.Listeners.OfType<FileLogTraceListener>().Select(fileLog => Path.GetDirectoryName(Path.GetDirectoryName(fileLog.FullLogFileName))).FirstOrDefault();
    }

    #region fields and properties

    public static ILogger Alogger
    {
      get
      {
        return _theLogger;
      }
    }

    #endregion


    public void CleanLogDirectory()
    {
      // In debug mode the old logs are kept for inspection.
      if (DebugMode.Debug)
      {
        return;
      }

      // Only subfolders are removed; files lying directly in the log folder stay.
      foreach (var dir in Directory.EnumerateDirectories(GetDirectory()))
      {
        try
        {
          Directory.Delete(dir, true);
        }
        catch( Exception e )
        {
          // When the recursive delete fails, it tries to delete the folder's top-level files one
          // by one so that whatever can go is removed. Nested folders are not visited here.
          _theLogger.TraceWarning("Error when deleting directory {0} -{1}", dir, e);
          foreach (var f in Directory.EnumerateFiles(dir))
          {
            try
            {
              File.Delete(f);
            }
            catch( Exception exc)
            {
              _theLogger.TraceWarning("Error when deleting file {0} -{1}", f,exc);
            }
          }
        }
      }
    }
  }
}
