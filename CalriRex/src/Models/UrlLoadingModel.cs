/*
 * URL paired with the texts to show while it loads and if loading fails.
 */
namespace CalriRex.Models
{
    public class UrlLoadingModel
    {
        public string LoadingText { get; set; }

        public string ErrorText { get; set; }

        public string Url { get; set; }
    }
}
