using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Nortavex.Diagnostics
{
	/// <summary>
	/// Implementation of IPerformanceCounters
	/// </summary>
	public class PerformanceCounters : IPerformanceCounters, IDisposable
	{
		/// <summary>
		/// Cache keyed by counter name. A null value records a name already looked up that does not
		/// exist in the category, so the category is not queried again for it.
		/// </summary>
		private Dictionary<string, PerformanceCounter> m_PerformanceCounters;
		/// <summary>
		/// All public operations hold the upgradeable read lock so that GetCounter can upgrade to
		/// the write lock when it has to add a counter to the cache.
		/// </summary>
		private ReaderWriterLockSlim countersLock = new ReaderWriterLockSlim();
		private string m_InstanceName;
		private string m_CategoryName;

		/// <summary>
		/// PerformanceCounters constructor
		/// </summary>
		/// <param name="categoryName">Category for the performance counters</param>
		/// <param name="instanceName">Instance name for the performance counters</param>
		public PerformanceCounters(string categoryName, string instanceName)
		{
			m_CategoryName = categoryName;
			m_InstanceName = instanceName;
			m_PerformanceCounters = new Dictionary<string, PerformanceCounter>();
		}

		/// <summary>
		/// Sets the value of the counter
		/// </summary>
		/// <param name="counterName">Counter name</param>
		/// <param name="value">New value</param>
		public void Set(string counterName, long value)
		{
			// Only one thread at a time can hold the upgradeable read lock, so counter updates
			// through this class run one after another.
			countersLock.EnterUpgradeableReadLock();
			try
			{
				PerformanceCounter c = GetCounter(counterName);
				if (c != null)
				{
					c.RawValue = value; 
				}
			}
			finally
			{
				countersLock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Increments the counter
		/// </summary>
		/// <param name="counterName">Counter name</param>
		/// <returns>The new counter value</returns>
		public long Increment(string counterName)
		{
			countersLock.EnterUpgradeableReadLock();
			try
			{
				PerformanceCounter c = GetCounter(counterName);
				if (c != null)
				{
					return c.Increment();
				}
			}
			finally
			{
				countersLock.ExitUpgradeableReadLock();
			}
			// An unknown counter name, or a cache already emptied by Dispose, gives 0 rather than
			// an exception.
			return 0;
		}

		/// <summary>
		/// Increments the performance counter value by the specified amount
		/// </summary>
		/// <param name="counterName">name of the performance counter</param>
		/// <param name="value">value to increment</param>
		/// <returns>The new counter value</returns>
		public long IncrementBy(string counterName, long value)
		{
			countersLock.EnterUpgradeableReadLock();
			try
			{
				PerformanceCounter c = GetCounter(counterName);
				if (c != null)
				{
					return c.IncrementBy(value);
				}
			}
			finally
			{
				countersLock.ExitUpgradeableReadLock();
			}
			return 0;
		}

		/// <summary>
		/// Increments two related counters
		/// </summary>
		/// <param name="counterName">Name of the first performance counter (the one being incremented)</param>
		/// <param name="value">Value to increment the first counter's value to</param>
		/// <param name="baseValue">Value to increment the second counter's value to</param>
		public long IncrementBy(string counterName, long value, long baseValue)
		{
			countersLock.EnterUpgradeableReadLock();
			try
			{
				PerformanceCounter c = GetCounter(counterName);

				if (c != null)
				{
					// The base counter is named counterName + "base". It must exist whenever the
					// main counter exists, or the call throws before either counter changes.
					PerformanceCounter b = GetBaseCounter(counterName);
					if (b == null)
					{
						throw new InvalidOperationException(string.Format("Base counter for {0} does not exist", counterName)); 
					}
					// The base counter is incremented before the main counter, so a reader never
					// sees a main value whose base has not been added yet.
					b.IncrementBy(baseValue);
					return c.IncrementBy(value);
				}
			}
			finally
			{
				countersLock.ExitUpgradeableReadLock();
			}
			return 0; 
		}

		/// <summary>
        /// Resets both counters to 0
		/// </summary>
        /// <param name="counterName">Name of the counter to reset. For single counters simply the counter is set to 0</param>
		public void Reset(string counterName)
		{
			countersLock.EnterUpgradeableReadLock();
			try
			{
				PerformanceCounter c = GetCounter(counterName);
                if (c != null)
                {
                    // Reset only acts when the named counter exists. Its base counter is reset too
                    // when one is found.
                    ResetCounter(c);
                    ResetBaseCounter(c);
                }
			}
			finally
			{
				countersLock.ExitUpgradeableReadLock();
			}
		}

        /// <summary>
        /// Resets the raw value of the counter
        /// In the case of a counter of type ElapsedTime it is set to the current timestamp
        /// </summary>
        /// <param name="c">The counter to be reset</param>
        private void ResetCounter(PerformanceCounter c)
        {
            // An ElapsedTime counter reports the time passed since its raw value, so resetting it
            // means storing the current timestamp rather than 0.
            if (PerformanceCounterType.ElapsedTime == c.CounterType)
            {
                c.RawValue = Stopwatch.GetTimestamp();
            }
            else
            {
                c.RawValue = 0;
            }
        }

        /// <summary>
        /// Resets the raw value of the base counter to 0
        /// Counters of type ElapsedTime are skipped
        /// </summary>
        /// <param name="c">The counter whose base counter is to be reset</param>
        private void ResetBaseCounter(PerformanceCounter c)
        {
            // ElapsedTime counters have no base, so the base lookup is skipped for them.
            if (PerformanceCounterType.ElapsedTime != c.CounterType)
            {
                PerformanceCounter baseCounter = GetBaseCounter(c.CounterName);
                if (baseCounter != null)
                {
                    baseCounter.RawValue = 0;
                }
            }
        }

        /// <summary>
        /// Gets the base counter that belongs to the specified counter.
        /// </summary>
        /// <remarks>
        /// The name of the base counter must be the same as the name of the counter with the addition of the word base
        /// </remarks>
        private PerformanceCounter GetBaseCounter(string counterName)
        {
            // Example: the counter "RequestTime" pairs with the base counter "RequestTimebase".
            // The suffix is appended exactly as written, with no space and no change of case.
            return GetCounter(counterName + "base");
        }

        /// <summary>
        /// Gets a counter from the cached counters. Creates and caches the counter if it does not exist
        /// </summary>
        /// <param name="counterName">Name of the counter</param>
        /// <returns>The cached counter</returns>
        private PerformanceCounter GetCounter(string counterName)
        {
            // Callers must already hold the upgradeable read lock. Only that lock can be upgraded
            // to the write lock taken below.
            if (!countersLock.IsUpgradeableReadLockHeld)
            {
                throw new InvalidOperationException("GetCounter() requires a reader lock!"); 
            }
            PerformanceCounter c = null;
            // m_PerformanceCounters is null after Dispose, so every lookup then returns null.
            if (m_PerformanceCounters != null)
            {
                bool counterInCache = m_PerformanceCounters.TryGetValue(counterName, out c);

                if (!counterInCache)
                {
                    // Lets see if the counter exists (it could be that this is a new counter in an already loaded portal)
                    if (countersLock.TryEnterWriteLock(2000))
                    {
                        try
                        {
                            if (PerformanceCounterCategory.Exists(m_CategoryName) && PerformanceCounterCategory.CounterExists(counterName, m_CategoryName))
                            {
                                // The final false opens the counter writable, which Set, Increment
                                // and Reset require.
                                c = new PerformanceCounter(m_CategoryName, counterName, m_InstanceName, false);
                                m_PerformanceCounters.Add(counterName, c);
                            }
                            else
                            {
                                // we should not be retriving performance counters that do not exist. Cache an NULL counter
                                // to remember the name but make sure we don't do this twice
                                m_PerformanceCounters.Add(counterName, null);
                            }
                        }
                        finally
                        {
                            countersLock.ExitWriteLock();
                        }
                    }
                }
            }
            return c;
        }

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or 
        /// resetting unmanaged resources.
		/// </summary>
		void IDisposable.Dispose()
		{
            // If the lock is not obtained within 2000 ms, Dispose does nothing and the counters
            // stay open.
            if (countersLock.TryEnterWriteLock(2000))
			{
                try
                {
                    if (m_PerformanceCounters != null)
                    {
                        try
                        {
                            foreach (PerformanceCounter c in m_PerformanceCounters.Values)
                            {
                                if (c != null)
                                {
                                    // Each counter is reset before it is closed so that it does
                                    // not keep reporting a stale value after this instance stops
                                    // updating it.
                                    ResetCounter(c);
                                    c.Close();
                                    c.Dispose();
                                }
                            }
                        }
                        catch { }
                        m_PerformanceCounters = null;
                    }
                }
                finally
                {
                    countersLock.ExitWriteLock();
                }
            }
        }
    }
}
