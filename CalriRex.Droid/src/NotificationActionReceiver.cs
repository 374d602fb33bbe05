/*
 * Handles the MUTE_SHORT and MUTE_LONG broadcasts raised by notification actions. It dismisses the
 * notification, turns the action into a mute duration, and posts a mute request for the stored
 * notification user id to the base address taken from the app's manifest meta-data. The rest
 * client and user id are loaded lazily from the notification settings file and then kept in
 * fields. Every failure after the duration check is logged, not rethrown.
 */
using System;
using Android.App;
using Android.Content;
using Android.Util;
using CalriRex.Data.Services;
using CalriRex.Droid.Core.Models;
using CalriRex.Droid.Core.Services.OneSignal;
using CalriRex.Models;
using CalriRex.Models.Queries;
using CalriRex.Services;
using Com.OneSignal.Android;

namespace CalriRex.Droid
{
    [BroadcastReceiver(Name = "com.bridetor.mobile.cyledex.NotificationActionReceiver")]
    [IntentFilter(new[] { "MUTE_SHORT", "MUTE_LONG" })]
    public class NotificationActionReceiver : BroadcastReceiver
    {
        // Set by Init; _isInit stops the settings file from being read again by this receiver
        // instance.
        private IRestClient _restClient;
        private string _userId;
        private bool _isInit = false;

        // Throws if the settings file is missing or UserId is blank, which leaves _isInit false so
        // a later call retries.
        private void Init()
        {
            IJsonService jsonService = new JsonService();
            IFileService fileService = new Core.Services.FileService();

            _restClient = new RestClient(jsonService);

            if (!fileService.Exists(AndroidNotificationService.NOTIFICATION_SETTINGS_FILENAME, true))
            {
                throw new Exception("Settings file does not exist");
            }

            var settingsData = fileService.ReadText(AndroidNotificationService.NOTIFICATION_SETTINGS_FILENAME, true);
            var settings = jsonService.DeserializeObject<NotificationSettingsModel>(settingsData);

            if (string.IsNullOrWhiteSpace(settings.UserId))
            {
                throw new Exception("Notifications UserId not set");
            }

            _userId = settings.UserId;
            _isInit = true;
        }

        // Because this is async void, it returns to the caller at the await, before the post
        // finishes.
        public override async void OnReceive(Context context, Intent intent)
        {
            var action = intent.Action;
            // Defaults to 0 when the extra is absent, and that id is still passed to
            // CancelNotification.
            var notificationId = intent.GetIntExtra("notificationId", 0);

            Log.Info("CalriRex", $"Notification action {action} received by BroadcastReceiver with ID: {notificationId}");

            var appInfo = context.PackageManager.GetApplicationInfo(context.PackageName, Android.Content.PM.PackageInfoFlags.MetaData);
            var baseAddress = appInfo.MetaData.GetString("app_launch_url");

            // Runs before the action check, so an unrecognised action still dismisses the
            // notification.
            OneSignal.CancelNotification(notificationId);

            // Duration is in minutes: 15 for MUTE_SHORT, 120 for MUTE_LONG; any other action leaves
            // 0 and nothing is posted.
            var duration = 0;

            // Compares against the enum member names, which match the intent filter's action
            // strings.
            if (action == MuteNotificationType.MUTE_SHORT.ToString())
            {
                duration = AndroidNotificationService.SHORT_MUTE_DURATION;
            }
            else if (action == MuteNotificationType.MUTE_LONG.ToString())
            {
                duration = AndroidNotificationService.LONG_MUTE_DURATION;
            }

            if (duration == 0)
            {
                return;
            }

            try
            {
                // Init is called inside the try so that missing settings are logged instead of
                // escaping.
                if (!_isInit)
                {
                    Init();
                }

                var result = await _restClient.Post<MuteNotificationModel, HttpResultModel>(new MuteNotificationPost
                {
                    BaseAddress = baseAddress,
                    Model = new MuteNotificationModel { DeviceID = _userId, Duration = duration }
                });

                if (result.Success)
                {
                    Log.Info("CalriRex", "Successfully muted notification with status code: " + result.StatusCode);
                }
                else
                {
                    // A non-success result becomes an exception so that it reaches the same
                    // logging catch.
                    throw new RepositoryException(result.ErrorText);
                }
            }
            catch (Exception ex)
            {
                Log.Error("CalriRex", "Error muting notification: " + ex.ToString());
            }
        }
    }
}
