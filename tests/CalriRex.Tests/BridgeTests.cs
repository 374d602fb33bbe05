/*
 * Checks the web-to-native bridge end to end. BridgeFactory is given a counting loader and fed
 * version strings. Then the resolved bridge is handed device URLs and native callbacks while the
 * test listens on the messaging service for the scripts and page requests it sends. A small module
 * checks that an exported private method gets its argument deserialized from JSON, and a last test
 * turns a URL query into JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalriRex.Bridge;
using CalriRex.Bridge.Core.Attributes;
using CalriRex.Bridge.Core.Modules;
using CalriRex.Bridge.Core.Models;
using CalriRex.Bridge.Core.Services;
using CalriRex.BridgeLoader;
using CalriRex.Data.Messages;
using CalriRex.Data.Models;
using CalriRex.Data.Services;
using Xunit;

namespace CalriRex.Tests
{
    public class BridgeTests
    {
        [Fact]
        public void FactoryParsesTheVersionAndLoadsACompatibleLoaderOnce()
        {
            var factory = new BridgeFactory();
            var loader = new CountingLoader();
            factory.RegisterBridgeLoader(loader);

            // Before any Create has loaded a loader the factory answers false, even though this
            // loader says true to every URL.
            Assert.False(factory.ShouldHandleRequest("cyledex://device/CompanyInfo/Show"));
            Assert.Equal("Invalid bridge version: 1", factory.Create("1").ErrorText);
            // The loader's interface is 1.0, so a newer major version is refused while 1.0 and 1.4
            // are accepted.
            Assert.Equal("Application is out of date. Please update to the latest version.", factory.Create("2.0").ErrorText);
            Assert.True(factory.Create("1.0").Success);
            Assert.True(factory.Create("1.4").Success);
            // Two successful creates still load the loader only once.
            Assert.Equal(1, loader.Loads);
            Assert.True(factory.ShouldHandleRequest("cyledex://device/CompanyInfo/Show"));
        }

        [Fact]
        public void BridgeRoutesDeviceUrlsToModuleMethodsAndCallsBackIntoThePage()
        {
            Device.Reset();
            var messaging = Resolver.Resolve<IMessagingService>();
            var bridge = BridgeResolver.Resolve<INativeWebBridge>();
            var scripts = new List<string>();
            var shown = new List<object>();
            var subscriber = new object();
            // Both handlers are removed in the finally block, so they stay subscribed only for
            // this test.
            messaging.Subscribe<EvaluateJavascriptBridgeRequest>(subscriber, m => scripts.Add(m.Javascript));
            messaging.Subscribe<CompanyInfoShowBridgeRequest>(subscriber, m => shown.Add(m.Model));
            var routed = new List<bool>();
            try
            {
                Device.Run(() =>
                {
                    routed.Add(bridge.WebToNativeRequest("cyledex://device/CompanyInfo/Show?Id=2"));
                    routed.Add(bridge.WebToNativeRequest("https://device/CompanyInfo/Show?Id=2"));
                    routed.Add(bridge.WebToNativeRequest("cyledex://device/Unknown/Show"));
                    routed.Add(bridge.WebToNativeRequest("cyledex://device/CompanyInfo/Hide"));
                    routed.Add(bridge.WebToNativeRequest("cyledex://device/CompanyInfo"));
                    // The arguments are pasted in as given, so "1" stays a number and "'a'" keeps
                    // its quotes in the script.
                    routed.Add(bridge.NativeToWebRequest("Account", new JavascriptCallback { FunctionName = "fn", Args = new[] { "1", "'a'" } }));
                    routed.Add(bridge.NativeToWebRequest("Account", null));
                });
            }
            finally
            {
                messaging.Unsubscribe<EvaluateJavascriptBridgeRequest>(subscriber);
                messaging.Unsubscribe<CompanyInfoShowBridgeRequest>(subscriber);
            }

            // Only the cyledex scheme with a known module and an exported method routes; a wrong
            // scheme, an unknown module, an unknown method, a missing method or a null callback
            // gives false.
            Assert.Equal(new[] { true, false, false, false, false, true, false }, routed);
            // The query's Id=2 reaches the module as the int 2 in the shown model.
            Assert.Equal(2, ((CompanyInfoShowModel)shown.Single()).Id);
            // Five acknowledge scripts are expected across the seven calls.
            Assert.Equal(5, scripts.Count(s => s == "NativeBridge.acknowledgeRequest();"));
            Assert.Contains("NativeBridge.Account.fn(1, 'a');", scripts);
            Device.WaitFor(() => Device.VisiblePage is CalriRex.Views.CompanyInfoPage);

            var lots = new Lots();
            Assert.True(lots.CallMethodFromJavascript("Show", "{\"Id\":4}"));
            Assert.Equal(4, lots.Shown.Id);
        }

        [Fact]
        public void UrlQueryBecomesAJsonObjectOfDecodedValues()
        {
            var service = new HttpUtilityService(new JsonService());

            // The leading question mark is dropped and values are percent-decoded but stay
            // strings, so Id becomes "5", not 5.
            Assert.Equal("{\"Id\":\"5\",\"name\":\"a b\"}", service.UrlQueryToJson("?Id=5&name=a%20b"));
            Assert.Equal("{}", service.UrlQueryToJson(string.Empty));
        }

        /// <summary>
        /// A module whose exported method takes a type from another assembly.
        /// </summary>
        private class Lots : ModuleBase
        {
            public CompanyInfoShowModel Shown;

            /// <summary>
            /// The attribute exports the method even though it is private.
            /// </summary>
            [ExportJavascript]
            private void Show(CompanyInfoShowModel model)
            {
                Shown = model;
            }
        }

        private class CountingLoader : BridgeLoaderBase
        {
            public CountingLoader() : base(null)
            {
            }

            public int Loads { get; private set; }

            /// <summary>
            /// This version decides which requested bridge versions the factory accepts in the
            /// first test.
            /// </summary>
            public override Version InterfaceVersion
            {
                get { return new Version(1, 0); }
            }

            public override bool ShouldHandleRequest(string url)
            {
                return true;
            }

            public override void Load()
            {
                Loads++;
            }
        }
    }
}
