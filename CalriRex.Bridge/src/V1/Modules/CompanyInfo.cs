/*
 * Module exposing Show to the web, which turns the id argument into a CompanyInfoShowBridgeRequest
 * message.
 */
using CalriRex.Bridge.Core.Attributes;
using CalriRex.Bridge.Core.Modules;
using CalriRex.Bridge.V1.Models;
using CalriRex.Data.Messages;
using CalriRex.Data.Models;

namespace CalriRex.Bridge.V1.Modules
{
    public class CompanyInfo
    : ModuleBase
    {
        /// <summary>
        /// Private is fine: exported methods are found through runtime reflection.
        /// </summary>
        [ExportJavascript]
        private void Show(CompanyInfoShowArgs args)
        {
            _messagingService.Send(new CompanyInfoShowBridgeRequest
            {
                Model = new CompanyInfoShowModel { Id = args.Id }
            });
        }
    }
}
