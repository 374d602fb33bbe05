/*
 * Base for bridge modules. On construction each module resolves its messaging and JSON services,
 * uses reflection on its runtime type to index methods marked [ExportJavascript] and
 * [ExportCallback] by name, then lets the subclass subscribe to messages. The web side reaches
 * exported methods through CallMethodFromJavascript, which deserializes at most one JSON argument.
 * The native side calls CallJavascriptFunction from an [ExportCallback] method, and the call
 * reaches the resolved INativeWebBridge only when the calling member's name is indexed. Dispose
 * removes the subscriptions.
 */
using CalriRex.Bridge.Core.Attributes;
using CalriRex.Bridge.Core.Models;
using CalriRex.Bridge.Core.Services;
using CalriRex.Data.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CalriRex.Bridge.Core.Modules
{
    public abstract class ModuleBase
    : IDisposable
    {
        /// <summary>
        /// Set to the runtime class name, which matches the key NativeWebBridge registers the
        /// module under and the JavaScript namespace it calls into.
        /// </summary>
        public string ModuleName { get; private set; }

        protected IMessagingService _messagingService;

        protected IJsonService _jsonService;
        protected Dictionary<string, MethodInfo> _exportedMethods;
        protected Dictionary<string, MethodInfo> _javascriptCallbacks;

        public ModuleBase()
        {
            // Resolved before SubscribeToMessages runs, since overrides of that hook use these
            // services.
            _messagingService = Resolver.Resolve<IMessagingService>();
            _jsonService = Resolver.Resolve<IJsonService>();

            _exportedMethods = new Dictionary<string, MethodInfo>();
            _javascriptCallbacks = new Dictionary<string, MethodInfo>();

            // GetType returns the concrete subclass, so the name and the scans below see its
            // private methods even though this runs in the base constructor.
            ModuleName = this.GetType().Name;

            ExportMethodsToJavascript();
            ExportJavascriptCallbacks();

            // Virtual call from the constructor: a subclass override runs before the subclass's
            // own constructor body, so it may only rely on fields set above.
            SubscribeToMessages();
        }

        public void Dispose()
        {
            UnsubscribeFromMessages();
        }

        protected virtual void SubscribeToMessages() { }
        protected virtual void UnsubscribeFromMessages() { }

        private void ExportMethodsToJavascript()
        {
            var methods = this.GetType().GetRuntimeMethods()
                .Where(m => m.GetCustomAttributes(typeof(ExportJavascriptAttribute), false).Count() > 0)
                .ToList();

            foreach (var m in methods)
            {
                // First instance wins. right now this will silently throw away methods of the same name
                if (!_exportedMethods.Keys.Contains(m.Name))
                {
                    _exportedMethods[m.Name] = m;
                }
            }
        }

        private void ExportJavascriptCallbacks()
        {
            var methods = this.GetType().GetRuntimeMethods()
                .Where(m => m.GetCustomAttributes(typeof(ExportCallbackAttribute), false).Count() > 0)
                .ToList();

            foreach (var m in methods)
            {
                // First instance wins. right now this will silently throw away methods of the same name
                if (!_javascriptCallbacks.Keys.Contains(m.Name))
                {
                    _javascriptCallbacks[m.Name] = m;
                }
            }
        }

        public virtual bool CallMethodFromJavascript(string methodName, string parametersAsJson)
        {
            MethodInfo method = null;
            if (_exportedMethods.Keys.Contains(methodName))
            {
                method = _exportedMethods[methodName];
            }

            if (method == null)
            {
                return false;
            }

            var allParameters = method.GetParameters();
            // Only zero- or one-parameter methods are dispatched; e.g. Show(CompanyInfoShowArgs)
            // gets one model and Debug() gets none.
            if (allParameters.Count() > 1)
            {
                // Currently we don't support allowing more than one argument.
                return false;
            }

            Type parameterType = null;
            if (allParameters.Count() != 0)
            {
                // The parameter's own type, whichever assembly it lives in.
                parameterType = allParameters.First().ParameterType;
            }

            object model = null;
            // With blank JSON the model stays null, and null is passed as the single argument.
            if (parameterType != null && !string.IsNullOrWhiteSpace(parametersAsJson))
            {
                model = _jsonService.DeserializeObject(parametersAsJson, parameterType);
            }

            if (parameterType == null)
            {
                // Exceptions thrown by the target surface wrapped in TargetInvocationException.
                method.Invoke(this, null);
            }
            else
            {
                method.Invoke(this, new object[] { model });
            }

            return true;

        }

        /// <summary>
        /// CallerMemberName fills methodName with the calling member, e.g. Login passes "Login";
        /// the callback is forwarded only if that member carries [ExportCallback], otherwise the
        /// call returns silently.
        /// </summary>
        protected void CallJavascriptFunction(JavascriptCallback callback, [CallerMemberName] string methodName = null)
        {
            var bridge = BridgeResolver.Resolve<INativeWebBridge>();
            MethodInfo method = null;

            if (_javascriptCallbacks.Keys.Contains(methodName))
            {
                method = _javascriptCallbacks[methodName];
            }

            if (method == null)
            {
                return;
            }

            bridge.NativeToWebRequest(ModuleName, callback);
        }
    }
}
