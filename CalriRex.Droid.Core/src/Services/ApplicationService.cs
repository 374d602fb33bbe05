/*
 * Reads facts about the installed package. ApplicationContext and PackageName come straight from
 * the context, while the other properties query its PackageManager again on every read.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace CalriRex.Droid.Core.Services
{
    public class ApplicationService : IApplicationService
    {
        private Context _context;

        public ApplicationService(Context context)
        {
            _context = context;
        }

        public Context ApplicationContext
        {
            get { return _context; }
        }

        public Bundle MetaData
        {
            get { return ApplicationInfo.MetaData; }
        }

        public string PackageName
        {
            get { return _context.PackageName; }
        }

        public string DisplayName
        {
            get { return _context.PackageManager.GetApplicationLabel(ApplicationInfo); }
        }

        public string VersionName
        {
            // Flags 0 requests no extra detail, and VersionName needs none.
            get { return _context.PackageManager.GetPackageInfo(PackageName, 0).VersionName; }
        }

        private ApplicationInfo ApplicationInfo
        {
            // Passing the MetaData flag is what fills ApplicationInfo.MetaData; without it that
            // bundle is null.
            get { return _context.PackageManager.GetApplicationInfo(PackageName, PackageInfoFlags.MetaData); }
        }
    }
}
