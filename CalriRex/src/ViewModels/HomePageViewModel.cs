/*
 * Backs the home page. The constructor fills the page's colours from fixed theme keys, stores the
 * navigation commands for binding, and seeds CompanyInfo with only the company id from app
 * settings. Each time the page appears the version-check command runs. The back button's result
 * depends on whether the navigation service can still go back.
 */
using System.Windows.Input;
using CalriRex.Data.Models;
using CalriRex.Services;

namespace CalriRex.ViewModels
{
  public class HomePageViewModel : ViewModelBase
  {
    private IAppSettings _appSettings;
    private INavigationService _navigationService;
    /// <summary>
    /// Not exposed for binding; only OnAppearing runs it.
    /// </summary>
    private ICommand _validateVersion;

    private string _backgroundColor;
    private string _titleBackgroundColor;
    private string _auctionsButtonColor;
    private string _bidsButtonColor;
    private string _watchesButtonColor;
    private string _contactButtonColor;
    private CompanyInfoShowModel _companyInfo;

    public string BackgroundColor
    {
      get
      {
        return _backgroundColor;
      }
      set
      {
        SetProperty(ref _backgroundColor, value);
      }
    }

    public string TitleBackgroundColor
    { 
      get
      {
        return _titleBackgroundColor;
      }
      set
      {
        SetProperty(ref _titleBackgroundColor, value);
      }
    }

    public string AuctionsButtonColor
    {
      get
      {
        return _auctionsButtonColor;
      }
      set
      {
        SetProperty(ref _auctionsButtonColor, value);
      }
    }

    public string BidsButtonColor
    {
      get
      {
        return _bidsButtonColor;
      }
      set
      {
        SetProperty(ref _bidsButtonColor, value);
      }
    }

    public string WatchesButtonColor
    {
      get
      {
        return _watchesButtonColor;
      }
      set
      {
        SetProperty(ref _watchesButtonColor, value);
      }
    }

    public string ContactButtonColor
    {
      get
      {
        return _contactButtonColor;
      }
      set
      {
        SetProperty(ref _contactButtonColor, value);
      }
    }

    public CompanyInfoShowModel CompanyInfo
    {
      get
      {
        return _companyInfo;
      }
      // Only the constructor assigns it, so the model holds the id read at construction for the
      // life of this view model.
      private set
      {
        SetProperty(ref _companyInfo, value);
      }
    }

		public ICommand NavigateToAuctions { get; protected set; }

		public ICommand NavigateToWatchList { get; protected set; }

    public ICommand NavigateToBidList { get; protected set; }

		public ICommand ShowCompanyInfo { get; protected set; }

    public HomePageViewModel(IAppSettings appSettings, IAppTheme appTheme, INavigationService navigationService, ICommand validateVersionCommand, ICommand navigateToAuctionsCommand, ICommand navigateToWatchListCommand, ICommand navigateToBidListCommand, ICommand showCompanyInfoCommand)
		{
      _appSettings = appSettings;
      _navigationService = navigationService;

      _validateVersion = validateVersionCommand;
			NavigateToAuctions = navigateToAuctionsCommand;
			NavigateToWatchList = navigateToWatchListCommand;
      NavigateToBidList = navigateToBidListCommand;
			ShowCompanyInfo = showCompanyInfoCommand;

			// Each colour is looked up by a fixed theme key. The menu page also uses "Background"
			// for its logo, and both the menu and web view pages use "TitleBackground" for their
			// bars.
			BackgroundColor = appTheme.Colors["Background"];
			TitleBackgroundColor = appTheme.Colors["TitleBackground"];
			AuctionsButtonColor = appTheme.Colors["PrimaryButton"];
      BidsButtonColor = appTheme.Colors["BidsButton"];
			WatchesButtonColor = appTheme.Colors["WatchesButton"];
			ContactButtonColor = appTheme.Colors["DefaultButton"];

      // Only Id is filled in; the model's other members are left at their defaults.
      CompanyInfo = new CompanyInfoShowModel() { Id = _appSettings.GetCompanyId() };
		}

    public override void OnAppearing()
    {
      // Runs on every appearance, not just the first, with a null command parameter.
      _validateVersion.Execute(null);
    }

    public override bool OnHardwareBackButtonPressed()
    {
      // Returns false when there is history to go back through, and true when the navigation
      // service reports none.
      if (_navigationService.CanGoBack)
      {
        return false;
      }

      return true;
    }
  }
}
