/*
 * Android launch activity that starts the app and routes push notification events into the shared
 * notification service. OnCreate registers a process-wide crash logger, builds the service
 * resolver once, initialises Xamarin.Essentials and Forms, loads the Forms App and then sets up
 * OneSignal. Every callback below looks up its services through Resolver, so the resolver must
 * exist before the push setup runs. Notifications received but not shown, and taps on a
 * notification, both go to OnNotificationOpened; button taps go to OnActionTaken, and the
 * OneSignal player id is stored as UserId.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms;
using CalriRex.Data.Services;
using CalriRex.Services;
using CalriRex.Droid.Core.Services;
using System;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Xamarin.Essentials;

namespace CalriRex.Droid
{
    /// <summary>
    /// SingleTop reuses an instance already on top of the stack, and the listed configuration
    /// changes do not recreate the activity.
    /// </summary>
    [Activity(Icon = "@drawable/ic_launcher",
              MainLauncher = true,
              Theme = "@style/SplashTheme",
              ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation,
              LaunchMode = LaunchMode.SingleTop,
              Name = "com.bridetor.mobile.cyledex.MainActivity")]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The handler is static and added once, so a recreated activity neither adds another
            // nor is kept alive by it.
            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

            // Android only accepts a window feature request before content is added, so this must
            // come before base.OnCreate and LoadApplication.
            Window.RequestFeature(Android.Views.WindowFeatures.ActionBar);
            // Swaps the splash theme named in the attribute for another theme resource before any
            // views are built.
            SetTheme(2131689670);

            base.OnCreate(savedInstanceState);

            // The resolver lives for the whole process, so a recreated activity keeps the existing
            // container.
            if (!Resolver.IsInitialized())
            {
                Resolver.SetResolver(new AndroidAutofacResolver(Application.ApplicationContext));
                // The returned logger is discarded, so this call matters only for the side effects
                // of resolving it.
                Resolver.Resolve<AndroidConsoleLogger>();
            }

            // Both platform layers must be ready before App is constructed.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            LoadApplication(new App());

            InitPushNotifications();
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var logService = Resolver.Resolve<ILoggingService>();
            // A missing exception object is logged as "Unknown"; with no logging service nothing
            // is written.
            if (logService != null && e.ExceptionObject != null)
                logService.Debug("Unhandled exception: " + e.ExceptionObject.ToString());
            else if (logService != null)
                logService.Debug("Unhandled exception: Unknown");
        }

        private void InitPushNotifications()
        {
            // Get the meta-data from the Manifest..
            var appService = Resolver.Resolve<IApplicationService>();
            var metadata = appService.MetaData;
            var appId = metadata.GetString("onesignal_app_id");

            // The same app id is used both here and for OneSignal's StartInit.
            Resolver.Resolve<INotificationService>().AppId = appId;

            var googleProjectNumber = metadata.GetString("onesignal_google_project_number");
            // Drops the "str:" prefix; a value shorter than that throws, and so does a missing one.
            var gcmToken = googleProjectNumber.Substring("str:".Length);

            // The handlers are attached before EndInit, and foreground notifications still appear
            // in the notification tray.
            OneSignal.Current.StartInit(appId)
                          .InFocusDisplaying(OSInFocusDisplayOption.Notification)
                          .HandleNotificationReceived(OnNotificationReceived)
                          .HandleNotificationOpened(OnNotificationOpened)
                          .EndInit();

            // Only the player id is kept; the push token is ignored.
            OneSignal.Current.IdsAvailable(OnIdsAvailable);
        }

        private void OnNotificationReceived(OSNotification notification)
        {
            var notificationService = Resolver.Resolve<INotificationService>();

            // Only unshown notifications are forwarded here, so the third argument is always true;
            // shown ones reach the service when tapped.
            if (!notification.shown)
            {
                notificationService.OnNotificationOpened(notification.payload.body, notification.payload.additionalData, !notification.shown);
                notificationService.RegisterNotificationClick(notification.payload.notificationID);
            }
        }

        private void OnNotificationOpened(OSNotificationOpenedResult result)
        {
            var actionType = result.action.type;
            var notification = result.notification;
            // Action types other than these two are ignored.
            switch (actionType)
            {
                case OSNotificationAction.ActionType.Opened:
                    Resolver.Resolve<INotificationService>().OnNotificationOpened(notification.payload.body, notification.payload.additionalData, !notification.shown);
                    break;
                case OSNotificationAction.ActionType.ActionTaken:
                    Resolver.Resolve<INotificationService>().OnActionTaken(result.action.actionID);
                    break;
            }
        }

        private void OnIdsAvailable(string playerID, string pushToken)
        {
            Resolver.Resolve<INotificationService>().UserId = playerID;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwarding lets Essentials complete its pending permission requests.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
