/*
 * Carries calls between web JavaScript and native modules. On construction it finds every concrete
 * ModuleBase subclass in the given assembly, resolves each through BridgeResolver, registers it by
 * class name, and then subscribes to messages. A WebToNativeBridgeRequest URL is acknowledged and
 * split into device, module and method, and its query string is turned into JSON and passed to the
 * module's exported method. Native-to-web calls and the injected script bundle are both delivered
 * as EvaluateJavascriptBridgeRequest messages through the messaging service.
 */
using CalriRex.Bridge.Core.Attributes;
using CalriRex.Bridge.Core.Messages;
using CalriRex.Bridge.Core.Models;
using CalriRex.Bridge.Core.Modules;
using CalriRex.Data.Messages;
using CalriRex.Data.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CalriRex.Bridge.Core.Services
{
    public class NativeWebBridge
    : INativeWebBridge, IDisposable
    {
        // SECTION: Static variables
        private static string BRIDGE_MODULE_NAME = "NativeBridge";
        /// <summary>
        /// Scheme that incoming URLs must use; BridgeLoader reads it through Protocol to filter
        /// requests.
        /// </summary>
        private static string _protocol = "cyledex";
        // STOP

        // SECTION: Instance variables
        private IMessagingService _messagingService;
        private IJsonService _jsonService;
        private IHttpUtilityService _httpUtilityService;
        private IJavascriptBundler _jsBundler;

        /// <summary>
        /// Holds the built bundle so later injections reuse it instead of re-adding scripts to the
        /// bundler.
        /// </summary>
        private string _jsCache = null;
        // STOP

        // SECTION: Instance variables - Module behaviors
        private Assembly _moduleAssembly;
        /// <summary>
        /// Keyed by module class name, the same value as each module's ModuleName.
        /// </summary>
        private Dictionary<string, ModuleBase> _moduleRegistry;
        // STOP

        public string Protocol => _protocol;

        public NativeWebBridge(IMessagingService messagingService,
            IJsonService jsonService,
            IHttpUtilityService httpUtilityService,
            IJavascriptBundler jsBundler,
            Assembly moduleAssembly)
        {
            _messagingService = messagingService;
            _jsonService = jsonService;
            _httpUtilityService = httpUtilityService;
            _jsBundler = jsBundler;
            _moduleAssembly = moduleAssembly;
            
            _moduleRegistry = new Dictionary<string, ModuleBase>();

            // Loads modules first, so this constructor requires BridgeResolver to already hold a
            // resolver.
            LoadModules();
            SubscribeToMessages();
        }

        public void Dispose()
        {
            UnsubscribeFromMessages();
        }

        private void SubscribeToMessages()
        {
            _messagingService.Subscribe<WebToNativeBridgeRequest>(
                this, message =>
                {
                    WebToNativeRequest(message.Url);
                });

            _messagingService.Subscribe<InjectJavascriptMessage>(
                this, message =>
                {
                    InjectBridgeJavascript();
                });
        }

        private void UnsubscribeFromMessages()
        {
            _messagingService.Unsubscribe<WebToNativeBridgeRequest>(this);
            _messagingService.Unsubscribe<InjectJavascriptMessage>(this);
        }

        private void EvaluateJavascript(string js)
        {
            _messagingService.Send(new EvaluateJavascriptBridgeRequest
            {
                Javascript = js
            });
        }

        private void InjectBridgeJavascript()
        {
            var js = LoadJavascript();
            if (!string.IsNullOrWhiteSpace(js))
            {
                EvaluateJavascript(js);
            }
            // Sent even when the bundle is empty and nothing was evaluated.
            _messagingService.Send(new OnJavascriptInjected());
        }

        private string LoadJavascript()
        {
            if (_jsCache != null)
            {
                return _jsCache;
            }

            // Add script for the module itself
            _jsBundler.AddScript(string.Format("{0}.js", BRIDGE_MODULE_NAME));

            // Iterate over each module add all the external javascript wrappers
            foreach (var module in _moduleRegistry.Keys)
            {
                // Script names follow module keys, e.g. Account gives Account.js, added after
                // NativeBridge.js in dictionary enumeration order.
                _jsBundler.AddScript(string.Format("{0}.js", module));
            }

            _jsCache = _jsBundler.GetJsBundle();
            return _jsCache;
        }

        private void LoadModules()
        {
            IEnumerable<TypeInfo> types = _moduleAssembly.DefinedTypes;
            // Matches non-abstract types deriving from ModuleBase, including indirect subclasses.
            var modules = types.Where(t =>
                typeof(ModuleBase).GetTypeInfo().IsAssignableFrom(t) &&
                t.IsAbstract == false);

            foreach (var module in modules)
            {
                this.LoadModule(module.AsType());
            }
        }

        private void LoadModule(Type moduleType)
        {
            // Resolved through the installed resolver, so each module instance comes from that
            // resolver's container.
            var module = BridgeResolver.Resolve(moduleType) as ModuleBase;
            this.RegisterModule(moduleType.Name, module);
        }

        private ModuleBase GetModule(string moduleName)
        {
            ModuleBase module = null;
            if (_moduleRegistry.Keys.Contains(moduleName))
            {
                module = _moduleRegistry[moduleName];
            }

            return module;
        }

        private string GetDeviceName(Uri uri)
        {
            return uri.Host;
        }

        private string GetModuleName(Uri uri)
        {
            if (uri.Segments.Count() < 2)
            {
                return null;
            }

            return uri.Segments[1].Replace("/", "");
        }

        private string GetMethodName(Uri uri)
        {
            if (uri.Segments.Count() < 3)
            {
                return null;
            }

            return uri.Segments[2].Replace("/", "");
        }

        private void RegisterModule(string moduleName, ModuleBase module)
        {
            _moduleRegistry[moduleName] = module;
        }

        private bool ExecuteNativeRequest(string moduleName, string methodName, string parameters)
        {
            // The raw query, such as ?id=5, is converted to JSON before the module lookup, so
            // conversion runs even when the module is unknown.
            var json = _httpUtilityService.UrlQueryToJson(parameters);

            var module = GetModule(moduleName);

            if (module == null)
            {
                return false;
            }

            return module.CallMethodFromJavascript(methodName, json);
        }

        public bool WebToNativeRequest(string url)
        {
            // We need to respond back to the request so the caller knows we've received it.
            // We'll do that by calling the caller's acknowledgeRequest method
            EvaluateJavascript($"{BRIDGE_MODULE_NAME}.acknowledgeRequest();");

            // The acknowledgement above is sent before parsing, so even rejected or malformed URLs
            // are acknowledged; new Uri throws UriFormatException on malformed input.
            var uri = new Uri(url);

            // We should defer this request if the scheme does not match
            if (uri.Scheme != _protocol)
            {
                return false;
            }

            // cyledex://device/module/method?parameters
            var deviceName = GetDeviceName(uri);
            var moduleName = GetModuleName(uri);
            var methodName = GetMethodName(uri);

            // Any missing part, e.g. a URL with only a module segment, leaves the request
            // unhandled.
            if (string.IsNullOrWhiteSpace(deviceName) ||
                string.IsNullOrWhiteSpace(moduleName) ||
                string.IsNullOrWhiteSpace(methodName))
            {
                return false;
            }

            return ExecuteNativeRequest(moduleName, methodName, uri.Query);
        }

        public bool NativeToWebRequest(string moduleName, JavascriptCallback jsCallback)
        {
            // Returns false without evaluating anything when no callback is given.
            if (jsCallback == null)
            {
                return false;
            }

            var args = new StringBuilder();
            // A null Args array is treated as no arguments.
            for (var i = 0; jsCallback.Args != null && i < jsCallback.Args.Length; ++i)
            {
                if (i > 0)
                {
                    args.Append(", ");
                }
                args.Append(jsCallback.Args[i]);
            }

            // E.g. module Account, function login and Args ["1", "'x'"] give
            // NativeBridge.Account.login(1, 'x');, with the args inserted unquoted as JavaScript
            // source.
            var javascript = string.Format("{0}.{1}.{2}({3});",
                BRIDGE_MODULE_NAME, moduleName, jsCallback.FunctionName, args);

            EvaluateJavascript(javascript);
            return true;
        }
    }
}
