/*
 * Builds the side menu and acts on menu selections. Each time the page appears, the repository's
 * menu model is filtered by sign-in state, gathered into titled groups and loaded into MenuItems.
 * Selecting an item sends a web navigation message with an absolute URL or, for the login entry,
 * runs Login. The back button raises MenuHiding, and closing the drawer runs HideMenu.
 */
using CalriRex.Data.Services;
using CalriRex.Models;
using CalriRex.Data.Models;
using CalriRex.Data.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CalriRex.Data.Messages;
using CalriRex.Services;
using CalriRex.Messages;

namespace CalriRex.ViewModels
{
  public class MenuItemGroup : System.Collections.Generic.List<MenuItem>
  {
    public MenuItemType MenuItemType { get; private set; }

    public string Title { get; private set; }

    public MenuItemGroup(MenuItemType menuItemType, string title)
    {
      MenuItemType = menuItemType;
      // Titles are stored upper-cased, so "Account" shows as "ACCOUNT"; a null title throws here.
      Title = title.ToUpper();
    }
  }

  public class MenuPageViewModel : ViewModelBase
  {
    private IAppSettings _appSettings;
    private IRepository _repository;
    private IMessagingService _messagingService;
    private IAuthenticationService _authenticationService;
    private string _logoBackgroundColor;
    private string _menuBackgroundColor;
    private ObservableRangeCollection<MenuItemGroup> _menuItems;

    public delegate void MenuHidingEventHandler(object sender, EventArgs e);

    public event MenuHidingEventHandler MenuHiding;

    public ICommand HideMenu { get; protected set; }

    public ICommand Login { get; protected set; }

    public double LayoutWidth { get; set; }

    public double LayoutHeight { get; set; }

    public string LogoBackgroundColor
    {
      get 
      {
        return _logoBackgroundColor;
      }
      set
      {
        SetProperty(ref _logoBackgroundColor, value);
      }
    }

    public string MenuBackgroundColor
    {
      get
      {
        return _menuBackgroundColor;
      }
      set
      {
        SetProperty(ref _menuBackgroundColor, value);
      }
    }

    public ObservableRangeCollection<MenuItemGroup> MenuItems
    {
      get 
      {
        return _menuItems;
      }
    }

    public MenuPageViewModel(IAppSettings appSettings, IRepository repository, IAppTheme appTheme, IMessagingService messagingService, IAuthenticationService authenticationService, ICommand hideMenuCommand, ICommand loginCommand)
    {
      _appSettings = appSettings;
      _repository = repository;
      _messagingService = messagingService;
      _authenticationService = authenticationService;

      HideMenu = hideMenuCommand;
      Login = loginCommand;

      LogoBackgroundColor = appTheme.Colors["Background"];
      MenuBackgroundColor = appTheme.Colors["TitleBackground"];

      _menuItems = new ObservableRangeCollection<MenuItemGroup>();
    }

    public override async void OnAppearing()
    {
      MenuModel model = await _repository.GetMenuItemsAsync();
      // Maps each group type to its heading; a type listed twice in MenuGroups makes ToDictionary
      // throw.
      Dictionary<MenuItemType, string> groupHeadings = model.MenuGroups.ToDictionary(x => x.MenuItemType, y => y.Text);
      // The login entry is kept only while signed out; every other item is kept unless it requires
      // authentication and the user is not signed in.
      IEnumerable<MenuItem> items = model.MenuItems.Where(p => p.MenuItemType == MenuItemType.PELBENIA_LOGIN ? !_authenticationService.IsAuthenticated : (!p.RequiresAuthentication || (p.RequiresAuthentication && _authenticationService.IsAuthenticated)));
      var menuItemGroups = new List<MenuItemGroup>();
      foreach(var menuItem in items)
      {
        MenuItemGroup menuItemGroup = menuItemGroups.FirstOrDefault(g => g.MenuItemType == menuItem.MenuItemType);

        if (menuItemGroup == null)
        {
          string groupHeading = String.Empty;

          if (groupHeadings.ContainsKey(menuItem.MenuItemType))
          {
            groupHeading = groupHeadings[menuItem.MenuItemType];
          }

          // An item with no heading that comes before any group exists has nowhere to go and is
          // dropped.
          if (String.IsNullOrEmpty(groupHeading) && menuItemGroups.Count == 0)
          {
            continue;
          }

          if (String.IsNullOrEmpty(groupHeading))
          {
            // An item whose type has no heading is appended to the most recently created group.
            // For example, with headings for types A and C but not B, items A1, B1, C1, B2 give
            // groups A [A1, B1] and C [C1, B2].
            menuItemGroup = menuItemGroups.Last();
          }
          else
          {
            menuItemGroup = new MenuItemGroup(menuItem.MenuItemType, groupHeading);
            menuItemGroups.Add(menuItemGroup);
          }
        }

        menuItemGroup.Add(menuItem);
      }

      _menuItems.ResetRange(menuItemGroups);
    }

    public void OnMenuItemSelected(MenuItem item)
    {
      if (item == null)
      {
        return;
      }

      if (!String.IsNullOrEmpty(item.Url))
      {
        Uri url;

        if (Uri.IsWellFormedUriString(item.Url, UriKind.Absolute))
        {
          url = new Uri(item.Url, UriKind.RelativeOrAbsolute);
        }
        else
        {
          // A relative URL is resolved against the launch URL: the text before '?' becomes the
          // path and the text after it the query. So "/lots?page=2" keeps the launch URL's scheme
          // and host, with path /lots and query page=2. Without a '?', any query on the launch URL
          // is kept.
          UriBuilder uriBuilder = new UriBuilder(_appSettings.GetLaunchUrl());
          string[] urlParts = item.Url.Split(new [] { '?' });

          uriBuilder.Path = urlParts[0];

          if (urlParts.Length >= 2)
          {
            uriBuilder.Query = urlParts[1];
          }

          url = uriBuilder.Uri;
        }

        _messagingService.Send(new WebNavigationMenuUrlMessage() { Url = url.ToString() });
      }
      else if (item.MenuItemType == MenuItemType.PELBENIA_LOGIN)
      {
        Login.Execute(null);
      }
    }

    public override bool OnHardwareBackButtonPressed()
    {
      MenuHiding?.Invoke(this, new EventArgs());

      return true;
    }

    public void OnMenuDrawerClosed()
    {
      HideMenu.Execute(null);
    }
  }
}
