namespace CalriRex.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Opaque identity key; reference equality makes each Start call's handle unique.
    /// </summary>
    public class TimeoutHandle
    {
    }

    /// <summary>
    /// Runs one-shot delayed callbacks that can be cancelled by handle. The callback continuation
    /// runs on a thread-pool thread, so the dictionaries are used under a lock.
    /// </summary>
    public class TimeoutService : ITimeoutService
    {
        #region Fields

        protected Dictionary<TimeoutHandle, CancellationTokenSource> _cancellationSources;
        protected Dictionary<TimeoutHandle, Task> _timeoutTasks;
        private readonly object _lock = new object();
        #endregion

        #region Constructors

        public TimeoutService()
        {
            _cancellationSources = new Dictionary<TimeoutHandle, CancellationTokenSource>();
            _timeoutTasks = new Dictionary<TimeoutHandle, Task>();
        }
        #endregion

        #region ITimeoutService implementation

        public TimeoutHandle Start(int msTimeout, Action callback)
        {
            TimeoutHandle handle = new TimeoutHandle();
            CancellationTokenSource cts = new CancellationTokenSource();
            // Held until both entries are in, so a timeout that fires at once removes them only
            // after they are added.
            lock (_lock)
            {
                _cancellationSources[handle] = cts;

                // Cancelling cts cancels both the delay and the continuation, so the callback never
                // runs after a cancel.
                Task task = Task.Delay(msTimeout, cts.Token);
                task.ContinueWith((t) => {
                    // The entry is removed before the callback runs, so a Cancel call from inside the
                    // callback finds nothing and returns.
                    RemoveTimeout(handle);
                    callback();
                }, cts.Token);
                _timeoutTasks[handle] = task;
            }
            return handle;
        }

        public void Cancel(TimeoutHandle handle)
        {
            lock (_lock)
            {
                // Unknown, already-fired or already-cancelled handles are tolerated and just cleaned
                // up.
                if (!_cancellationSources.ContainsKey(handle) || !_timeoutTasks.ContainsKey(handle))
                {
                    RemoveTimeout(handle);
                    return;
                }

                CancellationTokenSource cts = _cancellationSources[handle];

                // Cancelled even when the delay has just ended, so a continuation that has not
                // started yet does not run.
                if (cts.Token.CanBeCanceled)
                {
                    cts.Cancel();
                }
                RemoveTimeout(handle);
            }
        }
        #endregion

        #region Private Methods

        private void RemoveTimeout(TimeoutHandle handle)
        {
            // Guards the dictionary lookups, which throw on a null key.
            if (handle == null)
            {
                return;
            }
            lock (_lock)
            {
                if (_cancellationSources.ContainsKey(handle))
                {
                    _cancellationSources.Remove(handle);
                }
                if (_timeoutTasks.ContainsKey(handle))
                {
                    _timeoutTasks.Remove(handle);
                }
            }
        }
        #endregion
    }
}
