/*
 * Resource loader bound to the assembly holding NativeWebBridge and the
 * CalriRex.Bridge.V1.Javascript prefix, used by the bundler.
 */
using CalriRex.Bridge.Core.Services;
using CalriRex.Data.Services;
using System.Reflection;


namespace CalriRex.Bridge.V1.Services
{
    public class BridgeJavascriptLoader
    : ResourceLoader
    {
        public BridgeJavascriptLoader()
            : base(typeof(NativeWebBridge).GetTypeInfo().Assembly, "CalriRex.Bridge.V1.Javascript")
        {

        }
    }
}
