using System;
using System.Diagnostics;
using Nortavex.Utils;

namespace Nortavex.Diagnostics
{
    public class WindowsEventTraceListener : TraceListener
    {
        // Limit the number of characters logged in database tables to avoid overflow errors
        private const int LogMaxCharCount = 31000;

        private EventLog m_EventLog;

        /// <summary>
        /// Creates a listener without an event log.
        /// </summary>
        public WindowsEventTraceListener()
        {
        }

        /// <summary>
        /// Creates an event log with the specified source name and log name.
        /// </summary>
        /// <param name="s">Initialization data holding the Log and Source values.
        ///</param>
        public WindowsEventTraceListener(string s)
        {
            InitializeData initializeData = new InitializeData(s);
            string log = initializeData.GetStringValue("Log", null);
            string source = initializeData.GetStringValue("Source", null);

            // The placeholder "@portaleventsource", in any case, takes the source given to
            // TraceManager.RegisterPortal, so that must run before this listener is built.
            if (string.Compare("@portaleventsource", source, true) == 0)
            {
                source = TraceManager.EventSource;
            }

            m_EventLog = string.IsNullOrEmpty(log) ? new EventLog() : new EventLog(log);
            // A missing source falls back to "Prime".
            m_EventLog.Source = string.IsNullOrEmpty(source) ? "Prime" : source;
        }

        /// <summary>
        /// Flushes the output buffer and then closes the EventLog.
        ///
        /// </summary>
        public override void Close()
        {
            if (m_EventLog != null)
            {
                m_EventLog.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
        }

        /// <summary>
        /// Writes trace information, a message and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache">A <see cref="T:System.Diagnostics.TraceEventCache"></see> object that contains the current process ID, thread ID, and stack trace information. </param><param name="source">A name used to identify the output, typically the name of the application that generated the trace event. </param><param name="severity">One of the <see cref="T:System.Diagnostics.TraceEventType"></see> values specifying the type of event that has caused the trace. </param><param name="id">A numeric identifier for the event. </param><param name="message">A message to write. </param>
        /// <PermissionSet><IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode"/></PermissionSet>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType severity, int id, string message)
        {
            // Without initialization data m_EventLog is null, and every write is silently ignored.
            if (m_EventLog != null && (Filter == null || Filter.ShouldTrace(eventCache, source, severity, id, message, null, null, null)))
            {
                EventInstance eventInstance = CreateEventInstance(severity, id);
                m_EventLog.WriteEvent(eventInstance, message.TruncateTo(LogMaxCharCount, true));
            }
        }

        /// <summary>
        /// Writes trace information, a formatted array of objects and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache">A <see cref="T:System.Diagnostics.TraceEventCache"></see> object that contains the current process ID, thread ID, and stack trace information. </param><param name="source">A name used to identify the output, typically the name of the application that generated the trace event. </param><param name="severity">One of the <see cref="T:System.Diagnostics.TraceEventType"></see> values specifying the type of event that has caused the trace. </param><param name="id">A numeric identifier for the event. </param><param name="format">A format string that contains zero or more format items, which correspond to objects in the <paramref name="args"></paramref> array. </param><param name="args">An object array containing zero or more objects to format. </param>
        /// <PermissionSet><IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode"/></PermissionSet>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType severity, int id, string format, params object[] args)
        {
            if (m_EventLog != null && (Filter == null || Filter.ShouldTrace(eventCache, source, severity, id, format, args, null, null)))
            {
                EventInstance eventInstance = CreateEventInstance(severity, id);
                if (args == null)
                {
                    m_EventLog.WriteEvent(eventInstance, format.TruncateTo(LogMaxCharCount, true));
                }
                else
                {
                    if (string.IsNullOrEmpty(format))
                    {
                        // With no format, each argument becomes its own replacement string in the
                        // event. These are not truncated, and a null argument throws.
                        string[] strArray = new string[args.Length];
                        for (int index = 0; index < args.Length; ++index)
                        {
                            strArray[index] = args[index].ToString();
                        }
                        m_EventLog.WriteEvent(eventInstance, strArray);
                    }
                    else
                    {
                        m_EventLog.WriteEvent(eventInstance, string.Format(format, args).TruncateTo(LogMaxCharCount, true));
                    }
                }
            }
        }

        private EventInstance CreateEventInstance(TraceEventType severity, int id)
        {
            // Event log ids must fit in 16 bits, so out-of-range ids are clamped. Example: 70000
            // becomes 65535 and -5 becomes 0.
            if (id > 0xffff)
            {
                id = 0xffff;
            }
            else if (id < 0)
            {
                id = 0;
            }
            EventInstance eventInstance = new EventInstance((long)id, 0);

            if (severity == TraceEventType.Error || severity == TraceEventType.Critical)
            {
                eventInstance.EntryType = EventLogEntryType.Error;
            }
            else if (severity == TraceEventType.Warning)
            {
                eventInstance.EntryType = EventLogEntryType.Warning;
            }
            else
            {
                eventInstance.EntryType = EventLogEntryType.Information;
            }

            return eventInstance;
        }

        /// <summary>
        /// Writes the specified message to the listener you create when you implement the <see cref="T:System.Diagnostics.TraceListener"></see> class.
        /// </summary>
        /// <param name="message">A message to write. </param>
        public override void Write(string message)
        {
            if (m_EventLog != null)
            {
                // Write and WriteLine bypass Filter.
                m_EventLog.WriteEntry(message.TruncateTo(LogMaxCharCount, true));
            }
        }

        /// <summary>
        /// Writes the specified message to the listener you create when you implement the <see cref="T:System.Diagnostics.TraceListener"></see> class, followed by a line terminator.  The default line terminator is a carriage return followed by a line feed (\r\n).
        /// </summary>
        /// <param name="message">A message to write. </param>
        public override void WriteLine(string message)
        {
            Write(message);
        }
    }
}
