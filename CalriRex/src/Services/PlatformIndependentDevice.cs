/*
 * Forwards UI-thread work to Xamarin.Forms Device.BeginInvokeOnMainThread behind
 * IPlatformIndependentDevice.
 */
using Xamarin.Forms;
using System;
using CalriRex.Data.Services;

namespace CalriRex.Services
{
    public class PlatformIndependentDevice : IPlatformIndependentDevice
    {
        public void BeginInvokeOnMainThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }
    }
}
