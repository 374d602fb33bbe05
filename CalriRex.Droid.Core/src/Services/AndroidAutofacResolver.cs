/*
 * Resolves from the lifetime scope that AndroidAutofacConfig builds for the given Android context,
 * set once at construction.
 */
using Android.Content;
using CalriRex.Data.Services;

namespace CalriRex.Droid.Core.Services
{
    public class AndroidAutofacResolver : AutofacResolverBase
    {
        public AndroidAutofacResolver(Context context)
        {
            LifetimeScope = AndroidAutofacConfig.RegisterDependencies(context);
        }
    }
}
