/*
 * Opens the configured launch URL. After the version check passes, it logs, asks the bridge
 * factory for a bridge with version "1.0", then broadcasts a NavigateToUrlMessage tagged LAUNCH.
 * An invalid version runs the upgrade command and navigates nowhere.
 */
using CalriRex.BridgeLoader;
using CalriRex.Data.Services;
using CalriRex.Messages;
using CalriRex.Models;
using CalriRex.Services;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class OpenLaunchUrlCommand : CommandBase
    {
        public OpenLaunchUrlCommand(IMessagingService messagingService, IAppSettings appSettings, IBridgeFactory bridgeFactory, ICommand upgradeAppCommand)
        {
            Command = new Command(async () =>
            {
                var valid = await appSettings.IsVersionValid();

                if (valid)
                {
                    var log = Resolver.Resolve<ILoggingService>();
                    log.Info("Opening launch URL...");

                    // The bridge is created before the navigation message is sent.
                    bridgeFactory.Create("1.0");

                    // Navigation
                    messagingService.Send(new NavigateToUrlMessage()
                    {
                        Url = appSettings.GetLaunchUrl(),
                        UrlType = UrlType.LAUNCH,
                        LoadingText = string.Format("Loading {0}...", appSettings.GetDisplayName())
                    });
                }
                else
                {
                    upgradeAppCommand.Execute(null);
                }
            });
        }
    }
}
