/*
 * Drives push notifications end to end through the launched app and the backend. Pushes come in
 * through the SDK's received and opened entry points or as broadcasts to
 * NotificationActionReceiver. Results are read from the output buffer, the current web URL and the
 * mute requests the server recorded. Receive queues the answer before raising the push, so the
 * action sheet reads it as the user's choice.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using CalriRex.Data.Services;
using CalriRex.Droid;
using CalriRex.Services;
using Com.OneSignal;
using Xunit;

namespace CalriRex.Tests
{
    public class PushTests
    {
        /// <summary>
        /// This is the id that every mute request must carry.
        /// </summary>
        private static string PlayerId
        {
            get { return Resolver.Resolve<INotificationService>().UserId; }
        }

        [Fact]
        public void TappedLotPushOpensItsUrlWithItsLoadingText()
        {
            Device.Reset();
            var mark = Device.Mark();

            // A tapped LOT push shows a loading page titled for a lot, then sends the web view to
            // the push url.
            Device.Run(() => OneSignal.Current.NotificationOpened("Lot 12 is closing",
                new Dictionary<string, object> { { "type", "LOT" }, { "url", "http://localhost/auctions/current?lot=12" } }, "p1", true));

            Device.WaitFor(() => Device.Navigation.CurrentUrl == "http://localhost/auctions/current?lot=12" && Device.Navigation.CurrentModal == null);
            Assert.Contains("[screen] UrlLoadingPage: Opening Lot...", Device.OutputSince(mark));
        }

        [Fact]
        public void UrlPushReceivedInFrontOffersOpenAndMutes()
        {
            Device.Reset();
            var push = new Dictionary<string, object> { { "type", "AUCTION" }, { "url", "http://localhost/auctions/current?auction=3" }, { "can_mute", true } };

            // The server's mute list outlives each test, so the count is taken first and only
            // entries added afterwards are compared.
            var mutes = Device.Server.Mutes.Count;
            // With can_mute set, the sheet offers two mute durations besides Open and Dismiss;
            // choosing one sends a mute request.
            Receive("Auction 3 opens", push, "Mute 15 mins", "[sheet] Auction 3 opens: [Open Auction] [Mute 15 mins] [Mute 2 hours] [Dismiss]");
            Receive("Auction 3 opens", push, "Mute 2 hours", "[sheet] Auction 3 opens:");
            Device.WaitFor(() => Device.Server.Mutes.Count == mutes + 2);
            // Sorted by duration because the two requests may arrive in either order. Fifteen
            // minutes is sent as 15 and two hours as 120.
            Assert.Equal(new[] { PlayerId + " 15", PlayerId + " 120" }, Device.Server.Mutes.Skip(mutes).OrderBy(m => m.Duration).Select(m => m.DeviceID + " " + m.Duration));

            Receive("Auction 3 opens", push, "Open Auction", "[sheet] Auction 3 opens:");
            Device.WaitFor(() => Device.Navigation.CurrentUrl == "http://localhost/auctions/current?auction=3");

            push.Remove("can_mute");
            // Without can_mute only Open Auction and Dismiss are offered, and the empty answer
            // matches neither.
            Receive("Auction 4 opens", push, string.Empty, "[sheet] Auction 4 opens: [Open Auction] [Dismiss]");
            // The pause gives the app time to act on the empty answer; the looper must have
            // recorded no fatal exception from it.
            Thread.Sleep(500);
            Assert.True(Looper.FatalExceptions.IsEmpty);
        }

        [Fact]
        public void MuteButtonsReachTheServerWithTheStoredPlayerId()
        {
            Device.Launch();
            var settings = Path.Combine(Device.Home, "Documents", "NotificationSettings.json");
            // The mute actions need the settings file the app writes after launch.
            Device.WaitFor(() => File.Exists(settings));

            var mutes = Device.Server.Mutes.Count;
            // MUTE_SHORT sends 15 and MUTE_LONG sends 120, each with the stored player id.
            Device.Host.SendBroadcast(new NotificationActionReceiver(), new Intent("MUTE_SHORT").PutExtra("notificationId", 7));
            Device.WaitFor(() => Device.Server.Mutes.Count == mutes + 1);
            Device.Host.SendBroadcast(new NotificationActionReceiver(), new Intent("MUTE_LONG").PutExtra("notificationId", 8));
            Device.WaitFor(() => Device.Server.Mutes.Count == mutes + 2);
            Assert.Equal(new[] { PlayerId + " 15", PlayerId + " 120" }, Device.Server.Mutes.Skip(mutes).Select(m => m.DeviceID + " " + m.Duration));

            var count = Device.Server.Mutes.Count;
            var mark = Device.Mark();
            // OPEN cancels the notification and sends no mute.
            Device.Host.SendBroadcast(new NotificationActionReceiver(), new Intent("OPEN").PutExtra("notificationId", 9));
            var home = Device.Home;
            // While HOME points at an empty folder the receiver finds no settings file. HOME is
            // restored in finally, so later tests see the launch folder again.
            Environment("HOME", Directory.CreateTempSubdirectory("calrirex-nosettings").FullName);
            try
            {
                Device.Host.SendBroadcast(new NotificationActionReceiver(), new Intent("MUTE_SHORT").PutExtra("notificationId", 10));
            }
            finally
            {
                Environment("HOME", home);
            }

            var output = Device.WaitForOutput(mark, "E/CalriRex: Error muting notification: System.Exception: Settings file does not exist");
            Assert.Contains("[notification] 9 cancelled", output);
            // The pause gives any late request time to arrive before the count is compared.
            Thread.Sleep(300);
            Assert.Equal(count, Device.Server.Mutes.Count);
        }

        private static void Receive(string message, Dictionary<string, object> push, string answer, string sheet)
        {
            var mark = Device.Mark();
            // Answer first waits until earlier dialogs have their replies, then queues this one.
            Device.Answer(answer);
            Device.Run(() => OneSignal.Current.NotificationReceived(message, push, "p2", false));
            // Waiting for the echoed answer ensures the sheet was shown and answered before its
            // text is checked.
            Device.WaitForOutput(mark, "[answer] " + answer);
            Assert.Contains(sheet, Device.OutputSince(mark));
        }

        /// <summary>
        /// Inside this class the name Environment means this method, so the framework class is
        /// reached through its full name.
        /// </summary>
        private static void Environment(string name, string value)
        {
            System.Environment.SetEnvironmentVariable(name, value);
        }
    }
}
