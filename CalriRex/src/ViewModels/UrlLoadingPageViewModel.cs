/*
 * Shows a loading page for a URL and reports a failure if loading takes too long. Appearing starts
 * a 90-second timer and disappearing cancels it. If the timer fires first, a navigation error
 * message is sent carrying the page's current Url and ErrorText.
 */
using CalriRex.Data.Services;
using CalriRex.Services;
using CalriRex.Messages;
using CalriRex.Models;

namespace CalriRex.ViewModels
{
	public class UrlLoadingPageViewModel : ViewModelBase
	{
    private IMessagingService _messagingService;
    private ITimeoutService _timeoutService;
    private TimeoutHandle _urlLoadingTimeoutHandle;
    private const int URL_LOADING_TIMEOUT_MS = 90 * 1000; // 90 seconds

    private UrlLoadingModel _loadingModel;

    private string _url;
    private string _loadingText;
    private string _errorText;

    public override object Model
    {
      get
      {
        return _loadingModel;
      }
      set
      {
        // A value that is not a UrlLoadingModel, including null, leaves the texts from the
        // previous model in place.
        _loadingModel = value as UrlLoadingModel;

        if (_loadingModel == null)
        {
          return;
        }

        Url = _loadingModel.Url;
        LoadingText = _loadingModel.LoadingText;
        ErrorText = _loadingModel.ErrorText;
      }
    }

    public string Url
    {
      get
      {
        return _url;
      }
      set
      {
        SetProperty(ref _url, value);
      }
    }

    public string LoadingText
    {
      get
      {
        return _loadingText;
      }
      set
      {
        SetProperty(ref _loadingText, value);
      }
    }

    public string ErrorText
    {
      get
      {
        return _errorText;
      }
      set
      {
        SetProperty(ref _errorText, value);
      }
    }

    public UrlLoadingPageViewModel(IMessagingService messagingService, ITimeoutService timeoutService)
		{
      _messagingService = messagingService;
      _timeoutService = timeoutService;
    }

    public override void OnAppearing()
    {
      base.OnAppearing();

      StartTimeout();
    }

    public override void OnDisappearing()
    {
      base.OnDisappearing();

      CancelTimeout();
    }

    private void StartTimeout()
    {
      // The handle is kept so OnDisappearing can cancel this timer.
      _urlLoadingTimeoutHandle = _timeoutService.Start(URL_LOADING_TIMEOUT_MS, ConnectionTimeout);
    }

    private void CancelTimeout()
    {
      // There is nothing to cancel if the timer was never started or was already cancelled;
      // clearing the handle afterwards makes a second call a no-op.
      if (_urlLoadingTimeoutHandle == null)
      {
        return;
      }

      _timeoutService.Cancel(_urlLoadingTimeoutHandle);
      _urlLoadingTimeoutHandle = null;
    }

    private void ConnectionTimeout()
    {
      // Reads Url and ErrorText when the timer fires, so Model changes made after the timer
      // started are reflected.
      _messagingService.Send(new OnWebViewNavigationErrorMessage() { Url = Url, ErrorText = ErrorText });
    }
  }
}
