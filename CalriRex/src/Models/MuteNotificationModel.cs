/*
 * Request body for MuteNotificationPost, holding a device ID string and an integer duration.
 */
namespace CalriRex.Models
{
    public class MuteNotificationModel
    {
        public string DeviceID { get; set; }
        public int Duration { get; set; }
    }
}
