/*
 * Drives the main web view page. ServerUrl is the address the page shows and is changed through
 * OpenUrlMessage. ExternalUrlMessage marks when browsing has left for an external site, recording
 * in ExitUrl where ReturnToCyledex should go back to. Each appearance also writes the notification
 * user id and the user agent into cookies and fetches the menu items from the repository.
 */
using CalriRex.Data.Services;
using CalriRex.Services;
using CalriRex.Messages;
using System.Windows.Input;
using System;

namespace CalriRex.ViewModels
{
	public class WebViewPageViewModel : ViewModelBase
	{
		private IRepository _repository;
    private IAppSettings _appSettings;
    private ILoggingService _loggingService;
    private IMessagingService _messagingService;
    private INotificationService _notificationService;
    private ICookieService _cookieService;

    private string _serverUrl;
    private string _exitUrl;
    private bool _isBrowsingExternal;
    /// <summary>
    /// Replaced with "Return to" followed by the app's display name whenever an external URL is
    /// reported.
    /// </summary>
    private string _returnLabel = "Return";
    private string _navbarBackgroundColor;

    public ICommand NavigateGoBack { get; protected set; }

    public ICommand NavigateRefresh { get; protected set; }

    public ICommand NavigateToHome { get; protected set; }

    public ICommand NavigateToWatchList { get; protected set; }

    public ICommand NavigateToMenu { get; protected set; }

    public string ServerUrl
    {
      get
      {
        return _serverUrl;
      }
      set
      {
        SetProperty(ref _serverUrl, value);
      }
    }

    public string ExitUrl
    {
      get
      {
        return _exitUrl;
      }
      set
      {
        SetProperty(ref _exitUrl, value);

        // Any non-null value, even an empty string, marks external browsing; only null clears it.
        if (_exitUrl == null)
        {
          IsBrowsingExternal = false;
        }
        else
        {
          IsBrowsingExternal = true;
        }
      }
    }

    public bool IsBrowsingExternal
    {
      get
      {
        return _isBrowsingExternal;
      }
      set
      {
        SetProperty(ref _isBrowsingExternal, value);
      }
    }

    public string ReturnLabel
    {
      get
      {
        return _returnLabel;
      }
      set
      {
        SetProperty(ref _returnLabel, value);
      }
    }

    public string NavbarBackgroundColor
    {
      get
      {
        return _navbarBackgroundColor;
      }
      set
      {
        SetProperty(ref _navbarBackgroundColor, value);
      }
    }

    public WebViewPageViewModel(IRepository repository, IAppSettings appSettings, IAppTheme appTheme, ILoggingService loggingService, IMessagingService messagingService, INotificationService notificationService, ICookieService cookieService, ICommand navigateGoBackCommand, ICommand navigateRefreshCommand, ICommand navigateToHomeCommand, ICommand navigateToWatchListCommand, ICommand navigateToMenuCommand)
    {
			_repository = repository;
      _appSettings = appSettings;
      _loggingService = loggingService;
      _messagingService = messagingService;
      _notificationService = notificationService;
      _cookieService = cookieService;
      NavigateGoBack = navigateGoBackCommand;
      NavigateRefresh = navigateRefreshCommand;
      NavigateToHome = navigateToHomeCommand;
      NavigateToWatchList = navigateToWatchListCommand;
      NavigateToMenu = navigateToMenuCommand;

      NavbarBackgroundColor = appTheme.Colors["TitleBackground"];

      SubscribeToMessages();
    }

    public override async void OnAppearing()
    {
      _loggingService.Info("WebView OnAppearing");

      // The user id cookie is written only when the notification service has a non-blank id; the
      // user agent cookie is written every time.
      if (!String.IsNullOrWhiteSpace(_notificationService.UserId))
      {
        _cookieService.SetCookie("OneSignalUserId", _notificationService.UserId, 0);
      }

      _cookieService.SetCookie("BridetorMobileApp", _appSettings.GetUserAgent(), 0);

      // The returned menu model is not used here.
      await _repository.GetMenuItemsAsync();
    }

    private void SubscribeToMessages()
    {
      // Blank URLs are only logged and otherwise ignored.
      _messagingService.Subscribe<OpenUrlMessage>(this, message => {
        _loggingService.Info("Opening URL {0}", message.Url);

        if (!String.IsNullOrWhiteSpace(message.Url))
        {
          // Asking for the page already shown sends a refresh message instead of reassigning
          // ServerUrl.
          if (ServerUrl == message.Url)
          {
            _loggingService.Debug("WebViewPageViewModel+OpenUrlMessage: Already on page; forcing refresh of {0}", message.Url);
            _messagingService.Send(new WebViewRefreshMessage());
          }
          else
          {
            ServerUrl = message.Url;
          }
        }
      });

      _messagingService.Subscribe<ExternalUrlMessage>(this, OnExternalUrl);
    }

    private void OnExternalUrl(ExternalUrlMessage message)
    {
      // A non-external message ends external browsing by clearing ExitUrl, which also clears
      // IsBrowsingExternal.
      if (!message.IsExternal)
      {
        ExitUrl = null;
        return;
      }

      ReturnLabel = String.Format("Return to {0}", _appSettings.GetDisplayName());

      _loggingService.Debug("WebViewPageViewModel+OnExternalUrl: Opening external URL {0}", message.Url);

      // Only the first external hop records a return target; later hops keep it. If the current
      // page is itself external by app settings, the launch URL is recorded instead; otherwise the
      // current page is, so from an internal page P the target is P.
      if (String.IsNullOrWhiteSpace(ExitUrl))
      {
        if (_appSettings.IsLinkExternal(ServerUrl))
        {
          ExitUrl = _appSettings.GetLaunchUrl();
        }
        else
        {
          ExitUrl = ServerUrl;
        }

        _loggingService.Debug("WebViewPageViewModel+OnExternalUrl: ExitUrl {0}", ExitUrl);
      }
    }

    public void ReturnToCyledex()
    {
      // A blank ExitUrl leaves ServerUrl as it is; in both cases ExitUrl is cleared, ending
      // external browsing.
      if (!String.IsNullOrWhiteSpace(ExitUrl))
      {
        // An equal value raises no change, so it is cleared first to make the web view load the
        // saved page.
        if (ServerUrl == ExitUrl)
        {
          ServerUrl = null;
        }
        ServerUrl = ExitUrl;
      }

      ExitUrl = null;
    }

    public override bool OnHardwareBackButtonPressed()
    {
      // The go-back command handles the press, and true is always returned.
      NavigateGoBack.Execute(null);

      return true;
    }
  }
}
