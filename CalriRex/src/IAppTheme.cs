using System.Collections.Generic;
using Xamarin.Forms;

namespace CalriRex
{
    /// <summary>
    /// Defines the customizations for the app
    /// </summary>
    public interface IAppTheme
    {
        /// <summary>
        /// Colour values keyed by name.
        /// </summary>
        Dictionary<string, string> Colors { get; }
    }
}
