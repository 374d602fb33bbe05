/*
 * Checks the pieces that turn a push payload into a notification model and pass it to a handler.
 * The map provider picks a resolver from the payload's type, and the resolver builds the model.
 * The dispatcher then asks the registered handlers in order until one takes the notification.
 */
using System.Collections.Generic;
using CalriRex.CommandHandlers;
using CalriRex.Data.Services;
using CalriRex.Models;
using CalriRex.Services;
using CalriRex.Services.OneSignal;
using Xunit;

namespace CalriRex.Tests
{
    public class NotificationTests
    {
        public NotificationTests()
        {
            Device.Launch();
        }

        [Fact]
        public void MapPicksTheResolverByTypeWithoutCase()
        {
            var provider = Resolver.Resolve<INotificationMapProvider>();

            // The type matches without regard to case, so lOt picks the lot resolver, which copies
            // url, the message and the foreground flag into the model.
            var lot = provider.Map("Lot 5 closing", new Dictionary<string, object> { { "type", "lOt" }, { "url", "http://localhost/lot/5" } }, true);

            Assert.IsType<LotNotificationModel>(lot);
            Assert.Equal("http://localhost/lot/5", ((LotNotificationModel)lot).Url);
            Assert.Equal("Lot 5 closing", lot.Message);
            Assert.True(lot.IsAppInForeground);
            // A payload with no type, a null payload and a type with no resolver each map to null
            // instead of throwing.
            Assert.Null(provider.Map("no type", new Dictionary<string, object> { { "url", "http://localhost/" } }, true));
            Assert.Null(provider.Map("no data", null, true));
            Assert.Null(provider.Map("unknown", new Dictionary<string, object> { { "type", "REGISTRATION" } }, true));
        }

        [Fact]
        public void UrlResolverReadsUrlAndCanMute()
        {
            var resolver = new AuctionNotificationResolver();

            // A missing url becomes an empty string rather than null, and a missing can_mute means
            // false.
            var bare = (UrlNotificationModelBase)resolver.Resolve("m", new Dictionary<string, object>(), false);

            Assert.Equal(string.Empty, bare.Url);
            Assert.False(bare.CanMute);
            // can_mute counts as true for the string TRUE or the boolean true; the integer 1 does
            // not count.
            Assert.True(resolver.Resolve("m", new Dictionary<string, object> { { "can_mute", "TRUE" } }, false).CanMute);
            Assert.True(resolver.Resolve("m", new Dictionary<string, object> { { "can_mute", true } }, false).CanMute);
            Assert.False(resolver.Resolve("m", new Dictionary<string, object> { { "can_mute", 1 } }, false).CanMute);
        }

        [Fact]
        public void DispatcherStopsAtTheFirstHandlerThatTakesTheNotification()
        {
            var calls = new List<string>();
            var registry = new NotificationHandlerRegistry();
            // Registration order is the order in which handlers are asked.
            registry.RegisterHandler(new RecordingHandler("declines", false, true, calls));
            registry.RegisterHandler(new RecordingHandler("fails", true, false, calls));
            registry.RegisterHandler(new RecordingHandler("takes", true, true, calls));
            registry.RegisterHandler(new RecordingHandler("never asked", true, true, calls));
            var dispatcher = new NotificationDispatcher(registry);

            // declines is skipped because it should not handle the notification. fails is called
            // but returns false, so the walk goes on. takes returns true and ends the walk, so
            // never asked is not called, and Dispatch reports true.
            Assert.True(dispatcher.Dispatch(new MessageNotificationModel()));
            Assert.Equal(new[] { "fails", "takes" }, calls);
            // A null notification yields false.
            Assert.False(dispatcher.Dispatch(null));
        }

        /// <summary>
        /// Records its name each time HandleNotification runs, so the test sees which handlers were
        /// called and in what order.
        /// </summary>
        private class RecordingHandler : INotificationHandler
        {
            private readonly string _name;
            private readonly bool _should;
            private readonly bool _handles;
            private readonly List<string> _calls;

            public RecordingHandler(string name, bool should, bool handles, List<string> calls)
            {
                _name = name;
                _should = should;
                _handles = handles;
                _calls = calls;
            }

            public bool ShouldHandleNotification(NotificationModelBase notification)
            {
                return _should;
            }

            public bool HandleNotification(NotificationModelBase notification)
            {
                _calls.Add(_name);
                return _handles;
            }
        }
    }
}
