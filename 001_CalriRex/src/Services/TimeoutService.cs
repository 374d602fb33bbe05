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
    /// Runs one-shot delayed callbacks that can be cancelled by handle. The dictionaries are not
    /// locked, and the callback continuation runs on a thread-pool thread.
    /// </summary>
    public class TimeoutService : ITimeoutService
    {
        #region Fields

        protected Dictionary<TimeoutHandle, CancellationTokenSource> _cancellationSources;
        protected Dictionary<TimeoutHandle, Task> _timeoutTasks;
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
            return handle;
        }

        public void Cancel(TimeoutHandle handle)
        {
            // Unknown, already-fired or already-cancelled handles are tolerated and just cleaned
            // up.
            if (!_cancellationSources.ContainsKey(handle) || !_timeoutTasks.ContainsKey(handle))
            {
                RemoveTimeout(handle);
                return;
            }

            Task task = _timeoutTasks[handle];
            CancellationTokenSource cts = _cancellationSources[handle];

            if (cts.Token.CanBeCanceled && !task.IsCompleted)
            {
                cts.Cancel();
            }
            RemoveTimeout(handle);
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
            if (_cancellationSources.ContainsKey(handle))
            {
                _cancellationSources.Remove(handle);
            }
            if (_timeoutTasks.ContainsKey(handle))
            {
                _timeoutTasks.Remove(handle);
            }
        }
        #endregion
    }
}
