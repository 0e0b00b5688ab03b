using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Nortavex.Diagnostics;
using Nortavex.Diagnostics.Extensions;

namespace Nortavex
{
    /// <summary>
    /// Provides a way to create debounced tasks.
    /// </summary>
    public class DebouncedTaskRunner
    {
        /// <summary>
        /// All runners share one trace source for logging failures.
        /// </summary>
        static readonly TraceSource ts = new TraceSource(TraceSources.LegacyTraceSource);

        readonly int waitIntervalMilliseconds;
        readonly int waitLimitMilliseconds;
        readonly object lockObject = new object();

        /// <summary>
        /// Both flags are read inside the delayed task without the lock, hence volatile.
        /// </summary>
        volatile bool actionScheduled;
        volatile int requestCount;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="waitIntervalMilliseconds">The duration in milliseconds to wait after an execution request.</param>
        /// <param name="waitLimitMilliseconds">The maximum time interval that may pass before an action is performed.
        /// A very large value means that only the wait interval will be considered even if the action is requested several times.</param>
        public DebouncedTaskRunner(int waitIntervalMilliseconds, int waitLimitMilliseconds)
        {
            this.waitLimitMilliseconds = waitLimitMilliseconds;
            this.waitIntervalMilliseconds = waitIntervalMilliseconds;
        }

        /// <summary>
        /// Debounces the execution request of a delegate.
        /// </summary>
        /// <param name="action">The delegate to execute. In your implementation check again if it is still necessary to call it as the application state may have changed.</param>
        public void Execute(Func<Task> checkActionApplicableAction, Func<Task> action)
        {
            lock (lockObject)
            {
                // Every request bumps the counter, even when no new task is started, so the
                // waiting loop can see later requests.
                ++requestCount;

                // At most one delayed task exists at a time; later requests only extend its wait.
                if (actionScheduled)
                {
                    // There is already a delegate scheduled, so no need to create another one.
                    return;
                }

                actionScheduled = true;

                // StartNew with an async delegate returns a Task wrapping a Task, and nothing
                // awaits it, so exceptions rethrown below are never observed by the caller.
                Task.Factory.StartNew(DelayedAction(checkActionApplicableAction, action));
            }
        }

        
        Func<Task> DelayedAction(Func<Task> checkActionApplicableAction, Func<Task> action)
        {
            return async () =>
            {
                try
                {
                    try
                    {
                        // The check runs before waiting; throwing TaskCanceledException abandons
                        // this batch without running the action.
                        await checkActionApplicableAction.Invoke();
                    }
                    // Maybe we don't want to execute. This may happen when the application is far from default state, waiting it out might not be fruitful, so let's cancel
                    catch (TaskCanceledException)
                    {
                        return;
                    }
                    catch (Exception ex)
                    {
                        ts.Error1(ex, "Error while check if a debounced task can be scheduled");
                        // The flag is still reset by the outer finally, so a failing check does
                        // not block future requests.
                        throw;
                    }

                    // Elapsed time is counted in whole wait intervals, not measured; for example,
                    // with an interval of 200 and a limit of 1000, at most five waits happen
                    // before the action runs even if requests keep coming.
                    var elapsedMilliseconds = 0;

                    // If the limit is zero or less, no wait happens and the action runs right
                    // after the check.
                    while (elapsedMilliseconds < waitLimitMilliseconds)
                    {
                        // Snapshot before the delay so any request arriving during the wait is
                        // detected as a change in the count.
                        var lastRequestCount = requestCount;

                        await Task.Delay(waitIntervalMilliseconds);

                        //No one has asked so early
                        if (lastRequestCount == requestCount)
                            break;

                        //Somebody scheduled additional task, let's wait for another iteration
                        elapsedMilliseconds += waitIntervalMilliseconds;
                    }
                }
                finally
                {
                    //reset state so execute can be asked again for the next batch
                    actionScheduled = false;
                }


                try
                {
                    // Runs after the flag is reset, so a request arriving now schedules a new task
                    // that may overlap this action.
                    await action.Invoke();
                }
                catch (Exception ex)
                {
                    ts.Error1(ex, "Error while running a debounced task");
                    throw;
                }

                
            };
        }
    }
}
