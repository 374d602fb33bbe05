/*
 * Exposes only whether the current user is signed in.
 */
namespace CalriRex.Services
{
    public interface IAuthenticationService
    {
        bool IsAuthenticated { get; }
    }
}
