/*
 * Treats the user as signed in whenever the ".ASPXAUTH" cookie has a non-empty value, reading the
 * cookie anew on every IsAuthenticated access.
 */
namespace CalriRex.Services
{
  public class AuthenticationService : IAuthenticationService
  {
    private ICookieService _cookieService;
    private const string LOGIN_COOKIE_KEY = ".ASPXAUTH";

    public AuthenticationService(ICookieService cookieService)
    {
      _cookieService = cookieService;
    }

    public bool IsAuthenticated
    {
      get
      {
        return !string.IsNullOrEmpty(_cookieService.GetCookie(LOGIN_COOKIE_KEY));
      }
    }
  }
}
