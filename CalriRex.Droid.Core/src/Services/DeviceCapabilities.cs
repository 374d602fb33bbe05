/*
 * Reports telephony and vibrator support by asking the process-wide application context on each
 * read, rather than a context passed in.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using CalriRex.Services;

namespace CalriRex.Droid.Core.Services
{
    public class DeviceCapabilities : IDeviceCapabilities
    {
        public bool SupportsPhone
        {
            get { return Android.App.Application.Context.PackageManager.HasSystemFeature(PackageManager.FeatureTelephony); }
        }

        public bool SupportsHapticFeedback
        {
            get
            {
                var vibrator = Android.App.Application.Context.GetSystemService(Context.VibratorService) as Vibrator;
                // A missing service and a device without vibrator hardware both give false.
                return vibrator != null && vibrator.HasVibrator;
            }
        }
    }
}
