/*
 * Request body for NotificationClickPost; the property names are kept exactly as written.
 */
namespace CalriRex.Models
{
    public class NotificationClickModel
    {
        public string app_id { get; set; }
        public string player_id { get; set; }
        public bool opened { get; set; }
    }
}
