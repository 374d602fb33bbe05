/*
 * Extends NotificationService so that each UserId assignment is also written to
 * NOTIFICATION_SETTINGS_FILENAME in user storage, as a NotificationSettingsModel serialized to
 * JSON. The getter reads only the base value.
 */
using CalriRex.Data.Services;
using CalriRex.Droid.Core.Models;
using CalriRex.Services;
using CalriRex.Services.OneSignal;

namespace CalriRex.Droid.Core.Services.OneSignal
{
    /// <summary>
    /// Keeps the player id in a settings file too, where NotificationActionReceiver reads it when
    /// the app is not running.
    /// </summary>
    public class AndroidNotificationService : NotificationService
    {
        public const string NOTIFICATION_SETTINGS_FILENAME = "NotificationSettings.json";

        private IFileService _fileService;
        private IJsonService _jsonService;

        public AndroidNotificationService(IFileService fileService, IJsonService jsonService, INotificationMapProvider notificationMapProvider, INotificationDispatcher notificationDispatcher, IMessagingService messagingService, IRestClient restClient)
            : base(notificationMapProvider, notificationDispatcher, messagingService, restClient)
        {
            _fileService = fileService;
            _jsonService = jsonService;
        }

        public override string UserId
        {
            get { return base.UserId; }
            set
            {
                // The base value is set first, so it is current before the file write finishes.
                base.UserId = value;
                // The write task is not awaited, so the setter returns at once, and each set
                // rewrites the whole file.
                _fileService.WriteTextAsync(NOTIFICATION_SETTINGS_FILENAME, _jsonService.SerializeObject(new NotificationSettingsModel { UserId = value }), true);
            }
        }
    }
}
