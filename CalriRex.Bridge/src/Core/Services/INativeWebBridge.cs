/*
 * Contract for passing URL requests web-to-native and callback calls native-to-web.
 */
using CalriRex.Bridge.Core.Messages;
using CalriRex.Bridge.Core.Models;

namespace CalriRex.Bridge.Core.Services
{
	public interface INativeWebBridge
    {
		string Protocol { get; }

		bool WebToNativeRequest(string url);

		bool NativeToWebRequest(string moduleName, JavascriptCallback jsCallback);
    }
}
