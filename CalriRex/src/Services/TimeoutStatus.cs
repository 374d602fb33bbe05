/*
 * Enumerates a timeout's states: started, timed out, cancel pending, canceled.
 */
namespace CalriRex.Services
{
    public enum TimeoutStatus { Started, TimedOut, CancelPending, Canceled }
}
