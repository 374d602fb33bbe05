/*
 * Maps six theme colour names to string values from the manifest's application meta-data, read
 * once when the object is built.
 */
using System.Collections.Generic;

namespace CalriRex.Droid.Core.Services
{
    /// <summary>
    /// The theme colours from the manifest's meta-data.
    /// </summary>
    public class AndroidAppTheme : IAppTheme
    {
        public AndroidAppTheme(IApplicationService applicationService)
        {
            var metaData = applicationService.MetaData;
            // Bundle.GetString gives null for a key that is absent or whose value Android typed as
            // a number, so any colour here may be null.
            Colors = new Dictionary<string, string>
            {
                { "Background", metaData.GetString("theme_background") },
                { "TitleBackground", metaData.GetString("theme_title_background") },
                { "PrimaryButton", metaData.GetString("theme_primary_button") },
                { "BidsButton", metaData.GetString("theme_bids_button") },
                { "WatchesButton", metaData.GetString("theme_watches_button") },
                { "DefaultButton", metaData.GetString("theme_default_button") }
            };
        }

        public Dictionary<string, string> Colors { get; private set; }
    }
}
