/*
 * Exported through MEF as ILogger and also reachable through the static Alogger property. Every
 * instance writes to the one shared static TraceSource, so each logger, however it was obtained,
 * goes to the same listeners. Each level uses a fixed event id: errors 0, information and data 1,
 * warnings 2.
 */
using System.ComponentModel.Composition;
using System.Diagnostics;
using Quabetro.Infrastructure;

namespace Quabetro.Player
{
    [Export(typeof(ILogger))]
    internal class Logger : ILogger
    {
        /// <summary>
        /// Output goes to whatever listeners configuration attaches to the source named QuabetroPlayer.
        /// SourceLevels.All lets every event type through.
        /// </summary>
        private static readonly TraceSource TraceSource = new TraceSource("QuabetroPlayer", SourceLevels.All);
        private static readonly ILogger TheLogger = new Logger();

        public static ILogger Alogger
        {
            get { return TheLogger; }
        }

        public void TraceData(TraceEventType traceEventType, object data)
        {
            TraceSource.TraceData(traceEventType, 1, data);
        }
        public void TraceData(TraceEventType traceEventType, params object[] data)
        {
            TraceSource.TraceData(traceEventType, 1, data);
        }
        public void TraceError(string message)
        {
            TraceSource.TraceEvent(TraceEventType.Error, 0, message);
        }
        /// <summary>
        /// Formats with string.Format before logging, so a format string whose placeholders don't
        /// match args throws a FormatException here rather than being logged.
        /// </summary>
        public void TraceError(string format, params object[] args)
        {
            TraceError(string.Format(format, args));
        }
        /// <summary>
        /// Uses event id 1, the same id that both TraceData overloads use.
        /// </summary>
        public void TraceInformation(string message)
        {
            TraceSource.TraceEvent(TraceEventType.Information, 1, message );
        }
        public void TraceInformation(string format, params object[] args)
        {
            TraceInformation(string.Format(format, args));
        }
        public void TraceWarning(string message)
        {
            TraceSource.TraceEvent(TraceEventType.Warning, 2, message );
        }
        public void TraceWarning(string format, params object[] args)
        {
            TraceWarning(string.Format(format, args));
        }
    }
}
//EOF
