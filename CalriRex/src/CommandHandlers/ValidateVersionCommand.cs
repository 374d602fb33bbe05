using System;
using System.Windows.Input;
using CalriRex.BridgeLoader;
using CalriRex.Data.Services;
using CalriRex.Services;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    /// <summary>
    /// Handles displaying the app upgrade message when the webapp has an incompatible version with the mobile app
    /// </summary>
    public class ValidateVersionCommand : CommandBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="appSettings">App settings</param>
        /// <param name="bridgeFactory">For creating a bridge and initializing the web app</param>
        /// <param name="upgradeAppCommand">Command to execute if user chooses to download new app version</param>
        public ValidateVersionCommand(IAppSettings appSettings, IBridgeFactory bridgeFactory, ICommand upgradeAppCommand)
        {
            // The whole check runs inside the command, so nothing happens until the command is
            // executed, and each execution re-checks the version.
            Command = new Command(async () =>
            {
                // Only a supported version gets the bridge and the web app; an unsupported one
                // gets the upgrade command instead and no bridge is created.
                if (await appSettings.IsVersionValid())
                {
                    var logger = Resolver.Resolve<ILoggingService>();
                    logger.Info("Validating version...");
                    bridgeFactory.Create("1.0");
                }
                else
                    upgradeAppCommand.Execute(null);
            });
        }
    }
}
