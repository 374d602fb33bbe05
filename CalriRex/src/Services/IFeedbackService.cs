/*
 * Single entry point for triggering haptic feedback on the device.
 */
namespace CalriRex.Services
{
    public interface IFeedbackService
    {
        void TriggerHaptic();
    }
}
