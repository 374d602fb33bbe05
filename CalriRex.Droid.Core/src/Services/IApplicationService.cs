using Android.Content;
using Android.OS;

namespace CalriRex.Droid.Core.Services
{
    /// <summary>
    /// The installed package as the manifest describes it.
    /// </summary>
    public interface IApplicationService
    {
        Context ApplicationContext { get; }

        Bundle MetaData { get; }

        string PackageName { get; }

        string DisplayName { get; }

        string VersionName { get; }
    }
}
