/*
 * Gives haptic feedback through the application context's vibrator system service.
 */
using Android.Content;
using Android.OS;
using CalriRex.Services;

namespace CalriRex.Droid.Core.Services
{
    /// <summary>
    /// A short vibration.
    /// </summary>
    public class AndroidFeedbackService : IFeedbackService
    {
        private IApplicationService _applicationService;

        public AndroidFeedbackService(IApplicationService applicationService)
        {
            _applicationService = applicationService;
        }

        public void TriggerHaptic()
        {
            var vibrator = _applicationService.ApplicationContext.GetSystemService(Context.VibratorService) as Vibrator;
            // Nothing happens when the service is absent, is not a Vibrator, or the device has no
            // vibrator.
            if (vibrator != null && vibrator.HasVibrator)
            {
                // Android takes this duration in milliseconds, so the buzz lasts 10 ms.
                vibrator.Vibrate(10);
            }
        }
    }
}
