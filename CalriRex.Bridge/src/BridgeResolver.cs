using CalriRex.Data.Services;
using System;

namespace CalriRex.Bridge
{
    /// <summary>
    /// Process-wide holder for the current resolver. Every static Resolve call reads _instance, so
    /// SetResolver must run before any of them.
    /// </summary>
    public static class BridgeResolver
    {
        private static IResolver _instance;

        public static void SetResolver(IResolver resolver)
        {
            _instance = resolver;
        }

        /// <summary>
        /// Provides access to the default <see cref="IResolver"/>.
        /// </summary>
        public static IResolver GetResolver()
        {
            return _instance;
        }


        /// <summary>
        /// Resolves the particular type using the default <see cref="IResolver"/>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T Resolve<T>() where T : class
        {
            // Throws if SetResolver has not been called yet, because _instance is still null.
            return _instance.Resolve<T>();
        }

        public static object Resolve(Type type)
        {
            return _instance.Resolve(type);
        }
    }
}
