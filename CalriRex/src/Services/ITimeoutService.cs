/*
 * Starts a millisecond timer that runs a callback; the returned handle cancels it.
 */
using System;

namespace CalriRex.Services
{
    public interface ITimeoutService
    {
        TimeoutHandle Start(int msTimeout, Action callback);
        void Cancel(TimeoutHandle handle);
    }
}
