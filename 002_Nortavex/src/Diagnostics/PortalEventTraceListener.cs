using System;
using System.Collections.Generic;
using System.Diagnostics;
using Nortavex.Utils;

namespace Nortavex.Diagnostics
{
	public class PortalEventTraceListener : TraceListener
	{
		/// <summary>
		/// The buffer, its lock and its full-buffer state are static, so every listener instance
		/// shares them.
		/// </summary>
		private static List<LogStruct> m_MessagesToStore = new List<LogStruct>(MaxMessageCount);

		public List<LogStruct> GetMessageBuffer()
		{
			List<LogStruct> detachedBuffer = null;
			lock (m_Locker)
			{
				if (m_MessagesToStore.Count > 0)
				{
					// A copy is handed out and the shared buffer is cleared. An empty buffer
					// returns null, not an empty list.
					detachedBuffer = new List<LogStruct>(m_MessagesToStore);
					// Draining the buffer lifts the full-buffer state so that new messages are
					// accepted again.
					m_IsFullBuffer = false;
					m_MessagesToStore.Clear();
				}
			}
			return detachedBuffer;
		}

		/// <summary>
		///  This is to avoid rare overflows of the message log.
		/// </summary>
		public void PutBackMessageBuffer(IEnumerable<LogStruct> buffer)
		{
			lock (m_Locker)
			{
				// Returned messages go back in front of the newer ones, and anything beyond
				// MaxMessageCount is dropped from the tail. Example: 100 returned and 30 new gives
				// 130 entries, and the 10 newest are discarded.
				m_MessagesToStore.InsertRange(0, buffer);
				if (m_MessagesToStore.Count > MaxMessageCount)
				{
					m_MessagesToStore.RemoveRange(MaxMessageCount, m_MessagesToStore.Count - MaxMessageCount);
				}
			}
		}

		static object m_Locker = new object();
		static bool m_IsFullBuffer = false;
		private const int InfoMessagesLimit = 20;
		private const int MaxMessageCount = 120;

		// Limit the number of characters logged in database tables to avoid overflow errors
		private const int LogMaxCharCount = 31000;

		private const string ExcessiveLogMessage = "Excessive information logging to database suppressed";
		public PortalEventTraceListener() : base()
		{ }

		public PortalEventTraceListener(string config) : base(config)
		{ }

		public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id)
		{
			TraceToPortal(eventType, string.Empty);
		}

		public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
		{
			TraceToPortal(eventType, message);
		}

		public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
		{
			TraceToPortal(eventType, format, args);
		}

		public override void Write(string message)
		{
			TraceToPortal(TraceEventType.Information, message);
		}

		public override void WriteLine(string message)
		{
			TraceToPortal(TraceEventType.Information, message);
		}

		private void TraceToPortal(TraceEventType eventType, string format, params object[] args)
		{
			string preparedMessage = "";
			// Log the event message itself 
			if (args != null && args.Length > 0)
			{
				preparedMessage = string.Format(format, args);
			}
			else
			{
				preparedMessage = format;
			}

			// Database columns limit the message length, so it is cut to LogMaxCharCount
			// characters before being buffered.
			preparedMessage = preparedMessage.TruncateTo(LogMaxCharCount, true);

			lock (m_Locker)
			{
				// Once an error or critical message has been stored, every later message is
				// dropped until GetMessageBuffer drains the buffer.
				if (!m_IsFullBuffer)
				{
					// The first 20 messages of any type are kept. After that only one notice is
					// added, followed by at most one error or critical message.
					if (m_MessagesToStore.Count < InfoMessagesLimit)
					{
						LogStruct logStruct;
						logStruct.m_Message = preparedMessage;
						logStruct.m_EventType = eventType;
						logStruct.m_Date = DateTime.Now;
						m_MessagesToStore.Add(logStruct);
						return;
					}
					else if (m_MessagesToStore.Count == InfoMessagesLimit)
					{
						// Add a message to indicate that we are supresing excessive information logging
						LogStruct logStruct;
						logStruct.m_Message = ExcessiveLogMessage;
						logStruct.m_EventType = eventType;
						logStruct.m_Date = DateTime.Now;
						m_MessagesToStore.Add(logStruct);
					}

					// Log the event message itself (this is a more important message, don't suppress it by the count)
					if (m_MessagesToStore.Count < MaxMessageCount)
					{
						// Log the event message if it is an error or critical event
						if (eventType == TraceEventType.Error || eventType == TraceEventType.Critical)
						{
							LogStruct logStruct;
							logStruct.m_Message = preparedMessage;
							logStruct.m_EventType = eventType;
							logStruct.m_Date = DateTime.Now;
							m_MessagesToStore.Add(logStruct);
							// Any error or critical message stored here marks the buffer full.
							// Example: 20 messages, then the notice, then this error makes 22
							// entries.
							m_IsFullBuffer = true;
						}
					}
				}
			}
		}
	}
}
