/*
 * Exercises the company info page and the side menu against the test server, the offline cache and
 * bundled data. Tests reach pages through the view models of the start page and the web view. They
 * run UI work through Device.Run and wait for the visible page or loaded data before asserting.
 * Output marks limit a check to log lines written after a given point. Tests that stop the server
 * restart it in a finally block.
 */
using System.IO;
using System.Linq;
using Android.App;
using CalriRex.Data.Models;
using CalriRex.Data.Services;
using CalriRex.Droid.Core.Services;
using CalriRex.Models;
using CalriRex.Services;
using CalriRex.ViewModels;
using CalriRex.Views;
using Xamarin.Forms;
using Xunit;
using MenuItem = CalriRex.Models.MenuItem;

namespace CalriRex.Tests
{
    public class CompanyAndMenuTests
    {
        private static HomePageViewModel Home
        {
            get { return (HomePageViewModel)Device.Navigation.StartPage.BindingContext; }
        }

        /// <summary>
        /// Pushes the start page, asks its view model to show the given company, and waits until
        /// the company page is visible and its model is set, since the page can appear before its
        /// data.
        /// </summary>
        private static CompanyInfoPageViewModel ShowCompany(CompanyInfoShowModel company)
        {
            Device.Run(() => Device.Navigation.MainPage.PushAsync(Device.Navigation.StartPage));
            Device.Run(() => Home.ShowCompanyInfo.Execute(company));
            Device.WaitFor(() => Device.VisiblePage is CompanyInfoPage && ((CompanyInfoPageViewModel)Device.VisiblePage.BindingContext).Model != null);
            return (CompanyInfoPageViewModel)Device.VisiblePage.BindingContext;
        }

        [Fact]
        public void ContactTileShowsTheCompanyToCallAndEmail()
        {
            Device.Reset();
            var company = ShowCompany(Home.CompanyInfo);

            Assert.Equal("Test Auctions", company.CompanyName);
            Assert.Equal("1 Test Road, Testville, TX 75001", company.Address);
            Assert.Equal(new[] { "555-0111", "555-0112", "test@example.com", "http://localhost/" }, new[] { company.Phone, company.Fax, company.Email, company.Website });
            Assert.True(company.CallEnabled);
            Assert.True(company.EmailEnabled);

            Device.Run(() => company.CallCompany.Execute(company.Phone));
            Device.Run(() => company.EmailCompany.Execute(company.Email));
            // Reverse, Take(2), Reverse picks the last two started intents in start order: the
            // dial, then the email.
            Assert.Equal(new[] { "tel:555-0111", "mailto:test@example.com" }, Instrumentation.StartedIntents.Reverse().Take(2).Reverse().Select(i => i.DataString));

            Device.Run(() => company.HideCompanyInfo.Execute(null));
            Device.WaitFor(() => Device.VisiblePage is HomePage);

            // Company 2 on the test server is expected with calling and email turned off.
            var quiet = ShowCompany(new CompanyInfoShowModel { Id = 2 });
            Assert.Equal("Quiet Auctions", quiet.CompanyName);
            Assert.False(quiet.CallEnabled);
            Assert.False(quiet.EmailEnabled);
        }

        [Fact]
        public void ContactWithTheServerDownWarnsAndShowsTheCachedElseTheBundledCompany()
        {
            Device.Reset();
            ShowCompany(new CompanyInfoShowModel { Id = 1 });
            var cacheFile = Path.Combine(Device.Home, "Documents", "OfflineCache.json");
            // The test waits until the cache file holds the company before stopping the server, so
            // the offline run has it to fall back on.
            Device.WaitFor(() => File.Exists(cacheFile) && File.ReadAllText(cacheFile).Contains("Test Auctions"));
            Device.Reset();
            Device.StopServer();
            try
            {
                // Output is checked only after this mark, so an alert written earlier can't
                // satisfy the wait.
                var mark = Device.Mark();
                // With the server down, the name comes from the cache file written above, and a
                // network error alert is still shown.
                Assert.Equal("Test Auctions", ShowCompany(new CompanyInfoShowModel { Id = 1 }).CompanyName);
                Device.WaitForOutput(mark, "[alert] Network Error: Please verify your internet connection.");

                Device.Reset();
                // Company 3 was not loaded while the server was up, so the bundled company is
                // expected.
                Assert.Equal("CyleDex Auctions", ShowCompany(new CompanyInfoShowModel { Id = 3 }).CompanyName);
            }
            finally
            {
                Device.StartServer();
            }
        }

        [Fact]
        public void MenuShowsTheServersGroupsForTheLoginStateAndOpensItsItems()
        {
            Device.Reset();
            var menu = OpenMenu();
            Assert.Equal(new[] { "BROWSE: Auctions", "ACCOUNT: Sign In" }, Groups(menu));
            // Bounds are read through Device.Run and must be non-zero and equal the size the view
            // model holds.
            var layout = Device.Run(() => Device.VisiblePage.FindByName<RelativeLayout>("MainLayout").Bounds);
            Assert.True(layout.Width > 0 && layout.Height > 0);
            Assert.Equal(layout.Size, new Size(menu.LayoutWidth, menu.LayoutHeight));

            var mark = Device.Mark();
            TapItem("Sign In");
            // Sign In is expected to run the page's login script and then close the menu.
            Device.WaitForOutput(mark, "[web] evaluate: NativeBridge.Account.login();");
            Device.WaitFor(() => !(Device.VisiblePage is MenuPage));

            mark = Device.Mark();
            OpenMenu();
            TapItem("Auctions");
            // Auctions loads its URL in the web view with no modal left open, and the loading page
            // shows meanwhile.
            Device.WaitFor(() => Device.Navigation.CurrentUrl == "http://localhost/auctions/current?sort=end" && Device.Navigation.CurrentModal == null);
            Assert.Contains("[screen] UrlLoadingPage: Loading...", Device.OutputSince(mark));

            var cookies = Resolver.Resolve<ICookieService>();
            // A value in the auth cookie switches the menu to the signed-in groups; the finally
            // block clears it so later tests start signed out.
            cookies.SetCookie(".ASPXAUTH", "signed-in");
            try
            {
                Assert.Equal(new[] { "BROWSE: Auctions, My Bids" }, Groups(OpenMenu()));
                // Tapping the menu itself, with no sender, closes it back to the web view.
                Device.Run(() => ((MenuPage)Device.VisiblePage).OnMenuTapped(null, System.EventArgs.Empty));
                Device.WaitFor(() => Device.VisiblePage is WebViewPage);
            }
            finally
            {
                cookies.SetCookie(".ASPXAUTH", string.Empty);
            }
        }

        [Fact]
        public void MenuWithTheServerDownAndNoCacheIsTheBundledOne()
        {
            Device.Launch();
            var json = Resolver.Resolve<IJsonService>();
            // The repository is built with storage that has no files and a fresh memory cache, so
            // nothing cached can stand in for the server.
            var repository = new Repository(Resolver.Resolve<IMessagingService>(), Resolver.Resolve<IAppSettings>(), Resolver.Resolve<IRestClient>(), new OfflineCache(new NoFiles(), json), new MemoryCache(json));
            var menu = new MenuPageViewModel(Resolver.Resolve<IAppSettings>(), repository, Resolver.Resolve<IAppTheme>(), Resolver.Resolve<IMessagingService>(), Resolver.Resolve<IAuthenticationService>(), new Command(() => { }), new Command(() => { }));
            Device.StopServer();
            try
            {
                // OnAppearing starts the load and the items arrive later, hence the wait.
                Device.Run(menu.OnAppearing);
                Device.WaitFor(() => menu.MenuItems.Count > 0);
            }
            finally
            {
                Device.StartServer();
            }

            Assert.Equal(new[] { "AUCTIONS: Current Auctions, Company Site", "MY ACCOUNT: Log In" }, Groups(menu));
        }

        private static MenuPageViewModel OpenMenu()
        {
            // Opens the menu through the command of the root web view page, then waits for the
            // page and then for its items, which load after it shows.
            Device.Run(() => ((WebViewPageViewModel)Device.Navigation.RootPage.BindingContext).NavigateToMenu.Execute(null));
            Device.WaitFor(() => Device.VisiblePage is MenuPage);
            var menu = (MenuPageViewModel)Device.VisiblePage.BindingContext;
            Device.WaitFor(() => menu.MenuItems.Count > 0);
            return menu;
        }

        private static void TapItem(string text)
        {
            Device.Run(() =>
            {
                var page = (MenuPage)Device.VisiblePage;
                var list = page.FindByName<ListView>("MenuItemsListView");
                // First throws if no item in any group has this text.
                var item = ((MenuPageViewModel)page.BindingContext).MenuItems.SelectMany(g => g).First(i => i.Text == text);
                // The tap is raised directly with the page's list, a null group and index 0.
                page.OnMenuItemTapped(list, new ItemTappedEventArgs(null, item, 0));
            });
        }

        private static string[] Groups(MenuPageViewModel menu)
        {
            // Flattens each group to "Title: item, item" so tests can compare whole menus as
            // strings.
            return Device.Run(() => menu.MenuItems.Select(g => g.Title + ": " + string.Join(", ", g.Select(i => i.Text))).ToArray());
        }

        /// <summary>
        /// Storage with no files in it, as on a device that never saved any.
        /// </summary>
        private class NoFiles : IFileService
        {
            /// <summary>
            /// Every existence check is false, writes are dropped, and every read throws
            /// FileNotFoundException.
            /// </summary>
            public bool Exists(string filename, bool useUserStorage = true) { return false; }
            public System.Threading.Tasks.Task<bool> ExistsAsync(string filename, bool useUserStorage = true) { return System.Threading.Tasks.Task.FromResult(false); }
            public System.Threading.Tasks.Task WriteTextAsync(string filename, string text, bool useUserStorage = true) { return System.Threading.Tasks.Task.CompletedTask; }
            public string ReadText(string filename, bool useUserStorage = true) { throw new FileNotFoundException(filename); }
            public System.Threading.Tasks.Task<string> ReadTextAsync(string filename, bool useUserStorage = true) { throw new FileNotFoundException(filename); }
            public Stream OpenReadFileStream(string filename, bool useUserStorage = true) { throw new FileNotFoundException(filename); }
        }
    }
}
