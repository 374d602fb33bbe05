using System;

namespace CalriRex.Data.Services
{
    /// <summary>
    /// Process-wide access to the application's resolver; SetResolver must run before any Resolve.
    /// </summary>
    public static class Resolver
    {
        private static IResolver _instance;

        public static void SetResolver(IResolver resolver)
        {
            _instance = resolver;
        }

        public static bool IsInitialized()
        {
            return _instance != null;
        }

        public static T Resolve<T>() where T : class
        {
            return _instance.Resolve<T>();
        }

        public static object Resolve(Type type)
        {
            return _instance.Resolve(type);
        }
    }
}
