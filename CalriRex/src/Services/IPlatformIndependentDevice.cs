/*
 * Lets shared code queue an action onto the main thread.
 */
using System;

namespace CalriRex.Services
{
    public interface IPlatformIndependentDevice
    {
        void BeginInvokeOnMainThread(Action action);
    }
}
