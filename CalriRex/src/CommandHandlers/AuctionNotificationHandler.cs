/*
 * Handles auction notifications by building on the URL notification base class. The constructor
 * passes every dependency unchanged to the base, and the three text properties return fixed
 * auction wording. The type check limits it to AUCTION notifications.
 */
using System;
using System.Windows.Input;
using CalriRex.Services;
using CalriRex.Services.OneSignal;
using CalriRex.Data.Services;
using CalriRex.Models;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class AuctionNotificationHandler : UrlNotificationHandlerBase
    {
        /// <summary>
        /// Holds no state of its own.
        /// </summary>
        public AuctionNotificationHandler(IPlatformIndependentDevice device, IAppSettings appSettings, IMessagingService messagingService, IApplicationStatusService applicationStatusService, 
           INavigationService navigationService, ICommand openNotificationUrlCommand)
        : base(device, appSettings, messagingService, applicationStatusService, navigationService, openNotificationUrlCommand)
        {
        }

        public override string NotificationActionText
        {
            get { return "Open Auction"; }
        }

        public override string NotificationLoadingText
        {
            get { return "Opening Auction..."; }
        }

        public override string NotificationErrorText
        {
            get { return "Could not open auction."; }
        }

        /// <summary>
        /// Returns true only for NotificationType.AUCTION. A null notification throws here because
        /// Type is read without a check.
        /// </summary>
        public override bool ShouldHandleNotification(NotificationModelBase notification)
        {
            return notification.Type == NotificationType.AUCTION;
        }
    }
}
