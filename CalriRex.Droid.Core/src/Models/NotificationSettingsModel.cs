/*
 * Holds a user id as text, the only setting it stores.
 */
namespace CalriRex.Droid.Core.Models
{
    public class NotificationSettingsModel
    {
        public string UserId { get; set; }
    }
}
