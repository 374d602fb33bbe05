/*
 * Checks what the first launch leaves behind: the home screen and its colours, the push player id
 * saved to disk, the foreground flag across pause and resume, the home layout in each orientation,
 * and the alert for a message push received in front.
 */
using System.Collections.Generic;
using System.IO;
using Android.App;
using CalriRex.Data.Services;
using CalriRex.Services;
using CalriRex.ViewModels;
using CalriRex.Views;
using Com.OneSignal;
using Xamarin.Forms;
using Xunit;

namespace CalriRex.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void LaunchShowsHomeOverTheWebViewInManifestColoursAndKeepsThePlayerId()
        {
            Device.Launch();
            var launch = Device.OutputSince(0);
            var navigation = Device.Navigation;

            // The substring starts at the first [screen] line, so lines printed before the home
            // page appears do not affect the match.
            Assert.StartsWith("[screen] HomePage: Dashboard | Auctions | Bids | Watches | Contact", launch.Substring(launch.IndexOf("[screen]")));
            Assert.IsType<WebViewPage>(navigation.MainPage.RootPage);
            Assert.IsType<HomePage>(navigation.StartPage);
            var home = (HomePageViewModel)navigation.StartPage.ViewModel;
            // Each expected colour is paired with the view-model property at the same position.
            Assert.Equal(new[] { "#ffffff", "#1a3a5c", "#2e7d32", "#c62828", "#f9a825", "#546e7a" },
                new[] { home.BackgroundColor, home.TitleBackgroundColor, home.AuctionsButtonColor, home.BidsButtonColor, home.WatchesButtonColor, home.ContactButtonColor });

            string playerId = null;
            // The callback stores the id the push SDK reports; that id must equal the service's
            // UserId and appear in the saved settings file.
            OneSignal.Current.IdsAvailable((id, token) => playerId = id);
            var notifications = Resolver.Resolve<INotificationService>();
            Assert.Equal("00000000-0000-0000-0000-000000000000", notifications.AppId);
            Assert.Equal(playerId, notifications.UserId);
            var settingsFile = Path.Combine(Device.Home, "Documents", "NotificationSettings.json");
            // The file may appear after launch, so the test polls until it exists and holds the
            // id.
            Device.WaitFor(() => File.Exists(settingsFile) && File.ReadAllText(settingsFile).Contains(playerId));
        }

        [Fact]
        public void SleepAndResumeReachTheApplicationStatus()
        {
            Device.Launch();
            var status = Resolver.Resolve<IApplicationStatusService>();
            Assert.True(status.IsApplicationInForeground);

            Device.Host.CallActivityOnPause(Device.Activity);
            // Pause alone must clear the foreground flag, and the flag is checked without waiting.
            Assert.False(status.IsApplicationInForeground);

            Device.Host.CallActivityOnResume(Device.Activity);
            Assert.True(status.IsApplicationInForeground);
        }

        [Fact]
        public void HomePageShowsTheLayoutOfItsShape()
        {
            Device.Launch();
            var home = (HomePage)Device.Navigation.StartPage;

            // Layout runs on the main thread: 640x360 is wider than tall, so landscape, and
            // 360x640 is portrait.
            var landscape = Device.Run(() => { home.Layout(new Rectangle(0, 0, 640, 360)); return (Grid)home.Content; });
            var portrait = Device.Run(() => { home.Layout(new Rectangle(0, 0, 360, 640)); return (Grid)home.Content; });

            Assert.Equal(2, landscape.ColumnDefinitions.Count);
            // Portrait stacks the content in three rows with no column definitions, while
            // landscape uses two columns.
            Assert.Empty(portrait.ColumnDefinitions);
            Assert.Equal(3, portrait.RowDefinitions.Count);
        }

        [Fact]
        public void MessagePushReceivedInFrontShowsItsText()
        {
            Device.Reset();
            var mark = Device.Mark();

            Device.Run(() => OneSignal.Current.NotificationReceived("Sale starts at noon", new Dictionary<string, object> { { "type", "MESSAGE" } }, "m1", false));

            // The expected line is an alert with an empty title, the push text and a single Close
            // button.
            Device.WaitForOutput(mark, "[alert] : Sale starts at noon [Close]");
        }
    }
}
