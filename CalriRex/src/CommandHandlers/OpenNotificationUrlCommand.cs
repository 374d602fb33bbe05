/*
 * Opens a notification page from a ready-made NavigateToUrlMessage. It checks the app version,
 * creates a "1.0" bridge and rebroadcasts the same message object unchanged. On an invalid version
 * it runs the upgrade command instead.
 */
using CalriRex.BridgeLoader;
using CalriRex.Data.Services;
using CalriRex.Messages;
using CalriRex.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class OpenNotificationUrlCommand : CommandBase
    {
        public OpenNotificationUrlCommand(IMessagingService messagingService, IAppSettings appSettings, IBridgeFactory bridgeFactory, ICommand upgradeAppCommand)
        {
            Command = new Command<object>(async commandArgs =>
            {
                var message = commandArgs as NavigateToUrlMessage;

                // The argument must be a NavigateToUrlMessage; null or any other type throws
                // before the version check.
                if (message == null)
                {
                    throw new Exception("NavigateToUrlMessage unexpected type or null value.");
                }

                var valid = await appSettings.IsVersionValid();

                if (valid)
                {
                    var log = Resolver.Resolve<ILoggingService>();
                    log.Info("Opening notification URL...");

                    bridgeFactory.Create("1.0");

                    // Navigation
                    messagingService.Send(message);
                }
                else
                {
                    upgradeAppCommand.Execute(null);
                }
            });
        }
    }
}
