/*
 * Declares a disposable set of named performance counters that can be incremented, set to a value
 * or reset.
 */
using System;

namespace Nortavex.Diagnostics
{
	public interface IPerformanceCounters:
		IDisposable
	{
		long Increment(String counterName);

		long IncrementBy(String counterName, Int64 value);

		long IncrementBy(String counterName, Int64 value, Int64 baseValue);

		void Reset(String counterName);

		void Set(String counterName, Int64 value);
	}
}
