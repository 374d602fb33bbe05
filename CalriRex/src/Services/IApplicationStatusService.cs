/*
 * Foreground flag that each URL notification handler's constructor receives.
 */
namespace CalriRex.Services
{
    public interface IApplicationStatusService
    {
        bool IsApplicationInForeground { get; }
    }
}
