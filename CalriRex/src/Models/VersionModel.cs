/*
 * Version data: server version, minimum Android and iOS versions, and each store URL, all as
 * strings.
 */
namespace CalriRex.Models
{
    public class VersionModel
    {
        public string Server { get; set; }
        public string MinAndroid { get; set; }
        public string MinIOS { get; set; }
        public string AndroidStoreUrl { get; set; }
        public string IosStoreUrl { get; set; }
    }
}
