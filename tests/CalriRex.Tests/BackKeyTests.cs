/*
 * Presses the back key three times: the first steps back in the web view's history, the second
 * closes the menu modal, and the third, on the home page reached after a failed load, leaves that
 * page in place.
 */
using CalriRex.Views;
using Xunit;

namespace CalriRex.Tests
{
    public class BackKeyTests
    {
        [Fact]
        public void BackKeyGoesBackInTheWebViewHidesTheMenuAndIsRefusedOnHomeAfterAFailure()
        {
            Device.Reset();
            Device.Run(() => Device.Browser.FollowLink("http://localhost/account/watchlist"));
            Device.WaitFor(() => Device.Navigation.CurrentUrl == "http://localhost/account/watchlist");
            Device.Host.SendKeyBack(Device.Activity);
            // Back from the watchlist must return to the site root with the web view still
            // showing.
            Device.WaitFor(() => Device.Navigation.CurrentUrl == "http://localhost/" && Device.VisiblePage is WebViewPage);

            Device.Run(() => Device.Navigation.MainPage.Navigation.PushModalAsync(Device.Navigation.MainPage.Navigation.ModalStack.Count == 0 ? CalriRex.Data.Services.Resolver.Resolve<MenuPage>() : null, false));
            Device.WaitFor(() => Device.VisiblePage is MenuPage);
            Device.Host.SendKeyBack(Device.Activity);
            Device.WaitFor(() => Device.VisiblePage is WebViewPage);

            Device.Run(() => Device.Browser.FollowLink("http://localhost:1/"));
            Device.WaitFor(() => Device.VisiblePage is HomePage);
            Device.Host.SendKeyBack(Device.Activity);
            // Waits until the back key has been handled, so the assertion can't pass before the
            // key takes effect.
            Device.Host.WaitForIdleSync();
            Assert.IsType<HomePage>(Device.VisiblePage);
        }
    }
}
