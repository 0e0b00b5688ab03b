/*
 * Adds TraceSource extension methods that fix the event type and id: warnings use GeneralWarning,
 * verbose and information use id 0, errors use id 1. The exception overloads put the message
 * first, then a block with the message, full type name and stack trace for the exception, plus one
 * block for each direct inner exception of an AggregateException, and emit it all as one Error
 * event. TraceExecutionTime times a delegate and writes the context and elapsed time, serialised
 * by XMLHelper, as a Verbose event.
 */
using System;
using System.Diagnostics;
using System.Text;

using Nortavex.Utils;

namespace Nortavex.Diagnostics.Extensions
{
	public static class TraceSourceExtensions
	{
		public static void Warning1(this TraceSource traceSource, String format, params object[] args)
		{
			traceSource.TraceEvent(TraceEventType.Warning, TraceEvents.GeneralWarning, format, args);
		}

		public static void Warning1(this TraceSource traceSource, String message)
		{
			traceSource.TraceEvent(TraceEventType.Warning, TraceEvents.GeneralWarning, message);
		}

		public static void Verbose0(this TraceSource traceSource, String format, params object[] args)
		{
			traceSource.TraceEvent(TraceEventType.Verbose, 0, format, args);
		}

		public static void Verbose0(this TraceSource traceSource, String message)
		{
			traceSource.TraceEvent(TraceEventType.Verbose, 0, message);
		}

		public static void Error1(this TraceSource traceSource, String format, params object[] args)
		{
			traceSource.TraceEvent(TraceEventType.Error, 1, format, args);
		}

		public static void Error1(this TraceSource traceSource, String message)
		{
			traceSource.TraceEvent(TraceEventType.Error, 1, message);
		}

		public static void Error1(this TraceSource traceSource, Exception ex, String format, params object[] args)
		{
			// The text is formatted before the exception details are added, so "Failed {0}" with
			// args "x" becomes "Failed x".
			Error1(traceSource, ex, String.Format(format, args));
		}

		public static void Error1(this TraceSource traceSource, Exception ex, String message)
		{
			var sb = new StringBuilder(message);

			AddExceptionInfo(sb, ex);

			// Only the direct InnerExceptions are expanded; an aggregate nested inside them gets
			// only its own block.
			if (ex is AggregateException)
			{
				foreach (var innerEx in (ex as AggregateException).InnerExceptions)
				{
					AddExceptionInfo(sb, innerEx);
				}
			}

			traceSource.TraceEvent(TraceEventType.Error, 1, sb.ToString());
		}

		/// <summary>
		/// Each block starts with a blank line, so it sits apart from the message or the previous
		/// block; ex must not be null.
		/// </summary>
		private static StringBuilder AddExceptionInfo(this StringBuilder source, Exception ex)
		{
			source.AppendLine();
			source.AppendLine(String.Format("Exception message: {0}", ex.Message));
			source.AppendLine(String.Format("Exception type: {0}", ex.GetType().FullName));
			source.AppendLine(String.Format("Exception stackTrace: {0}", ex.StackTrace));
			return source;
		}

		public static void Information0(this TraceSource traceSource, String format, params object[] args)
		{
			traceSource.TraceEvent(TraceEventType.Information, 0, format, args);
		}

		public static void Information0(this TraceSource traceSource, String message)
		{
			traceSource.TraceEvent(TraceEventType.Information, 0, message);
		}

		public static void TraceExecutionTime(this TraceSource source, Action action, LogContextInfo context)
		{
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			// When the switch lets no Verbose event through the timing entry could never be
			// written, so the action runs without a stopwatch or serialisation.
			if (!source.Switch.ShouldTrace(TraceEventType.Verbose))
			{
				action();
				return;
			}

			// If the action throws, the exception propagates and no timing entry is written.
			var stopwatch = new Stopwatch();
			stopwatch.Start();
			action();
			stopwatch.Stop();

			var logItem = new LogItemInfo()
			{
				Context = context,
				Elapsed = stopwatch.Elapsed
			};

			// Goes through Verbose0, so the timing entry has event id 0.
			source.Verbose0(XMLHelper.Serialize(logItem, true));
		}

		public static T TraceExecutionTime<T>(this TraceSource source, Func<T> func, LogContextInfo context)
		{
			if (func == null)
			{
				throw new ArgumentNullException("func");
			}

			// The closure assigns result, and the non-generic overload runs the action on both of
			// its paths, so the caller gets func's value.
			var result = default(T);

			source.TraceExecutionTime(() => { result = func(); }, context);

			return result;
		}
	}
}
