/*
 * Feeds a fixed menu into MenuPageViewModel through a local repository and authentication flag,
 * then checks how items are grouped and what selecting one does. Groups calls OnAppearing to build
 * the grouped list. The selection test listens on a fresh MessagingService for URL messages and
 * counts runs of the login command.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalriRex.Data.Services;
using CalriRex.Messages;
using CalriRex.Models;
using CalriRex.Services;
using CalriRex.ViewModels;
using Xamarin.Forms;
using MenuItem = CalriRex.Models.MenuItem;
using Xunit;

namespace CalriRex.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Shared by every test. The order of MenuItems matters because the selection test picks
        /// items by index.
        /// </summary>
        private static readonly MenuModel Menu = new MenuModel
        {
            MenuGroups = new[]
            {
                new MenuGroup { Text = "Browse", MenuItemType = MenuItemType.DEFAULT },
                new MenuGroup { Text = "Account", MenuItemType = MenuItemType.PELBENIA_LOGIN }
            },
            MenuItems = new[]
            {
                new MenuItem { Text = "Orphan", MenuItemType = MenuItemType.BROWSE_BY },
                new MenuItem { Text = "Auctions", Url = "/auctions/current?sort=end", MenuItemType = MenuItemType.DEFAULT },
                new MenuItem { Text = "Sign In", MenuItemType = MenuItemType.PELBENIA_LOGIN },
                new MenuItem { Text = "Bids", Url = "https://other.example/bids", MenuItemType = MenuItemType.DEFAULT, RequiresAuthentication = true },
                new MenuItem { Text = "Logon", MenuItemType = MenuItemType.LOGON }
            }
        };

        /// <summary>
        /// xUnit builds a new instance for each test, so each test calls Launch; only the first
        /// call starts the app, which the resolved services need.
        /// </summary>
        public MenuTests()
        {
            Device.Launch();
        }

        [Fact]
        public void MenuIsGroupedUnderHeadingsAndFollowsTheLoginState()
        {
            // Headings come out in upper case. Logged out, Sign In and Logon fall under Account
            // and Bids, which requires authentication, is hidden. Logged in, Account and Sign In
            // vanish, Bids appears and Logon is listed under Browse. The Orphan item's type
            // matches no group, so it never appears.
            Assert.Equal(new[] { "BROWSE: Auctions", "ACCOUNT: Sign In, Logon" }, Groups(false));
            Assert.Equal(new[] { "BROWSE: Auctions, Bids, Logon" }, Groups(true));
        }

        [Fact]
        public void SelectedItemOpensItsUrlOnTheLaunchHostOrLogsIn()
        {
            var messaging = new MessagingService();
            var urls = new List<string>();
            messaging.Subscribe<WebNavigationMenuUrlMessage>(this, m => urls.Add(m.Url));
            var logins = 0;
            var viewModel = NewViewModel(false, messaging, new Command(() => logins++));

            // Index 1 is the relative Auctions link, index 3 the absolute Bids link and index 2
            // the Sign In item.
            viewModel.OnMenuItemSelected(Menu.MenuItems.ElementAt(1));
            viewModel.OnMenuItemSelected(Menu.MenuItems.ElementAt(3));
            viewModel.OnMenuItemSelected(Menu.MenuItems.ElementAt(2));

            // The relative URL is joined to the launch host. The absolute one passes through
            // unchanged although its host differs, and it is sent even though the user is logged
            // out.
            Assert.Equal(new[] { "http://localhost/auctions/current?sort=end", "https://other.example/bids" }, urls);
            // Sign In sent no URL message and ran the login command exactly once.
            Assert.Equal(1, logins);
        }

        private static string[] Groups(bool loggedIn)
        {
            // The login command does nothing here, since only the grouping is checked.
            var viewModel = NewViewModel(loggedIn, new MessagingService(), new Command(() => { }));
            viewModel.OnAppearing();
            return viewModel.MenuItems.Select(g => g.Title + ": " + string.Join(", ", g.Select(i => i.Text))).ToArray();
        }

        private static MenuPageViewModel NewViewModel(bool loggedIn, IMessagingService messaging, Command login)
        {
            // Settings and theme come from the app's container, so the app must already be
            // launched.
            return new MenuPageViewModel(Resolver.Resolve<IAppSettings>(), new MenuRepository(), Resolver.Resolve<IAppTheme>(), messaging,
                new Authentication(loggedIn), new Command(() => { }), login);
        }

        private class Authentication : IAuthenticationService
        {
            public Authentication(bool isAuthenticated)
            {
                IsAuthenticated = isAuthenticated;
            }

            public bool IsAuthenticated { get; private set; }
        }

        /// <summary>
        /// Only GetMenuItemsAsync is used here; every other member throws NotSupportedException, so
        /// an unexpected call fails the test.
        /// </summary>
        private class MenuRepository : IRepository
        {
            public Task<MenuModel> GetMenuItemsAsync()
            {
                return Task.FromResult(Menu);
            }

            public Task<VersionModel> GetVersionInfoAsync()
            {
                throw new System.NotSupportedException();
            }

            public Task<CompanyModel> GetCompanyAsync(int companyId)
            {
                throw new System.NotSupportedException();
            }

            public Task<HttpResultModel> PostMuteNotificationsAsync(string deviceId, int duration)
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
