/*
 * Module that forwards LoginBridgeRequest messages to the web side as a call to its login
 * JavaScript function.
 */
using CalriRex.Bridge.Core.Attributes;
using CalriRex.Bridge.Core.Models;
using CalriRex.Bridge.Core.Modules;
using CalriRex.Data.Messages.Account;
using System;

namespace CalriRex.Bridge.V1.Modules
{
    public class Account
    : ModuleBase
    {
        protected override void SubscribeToMessages()
        {
            _messagingService.Subscribe<LoginBridgeRequest>(this, message =>
            {
                Login();
            });

        }

        protected override void UnsubscribeFromMessages()
        {
            _messagingService.Unsubscribe<LoginBridgeRequest>(this);
        }

        /// <summary>
        /// Required: CallJavascriptFunction forwards only when its calling member, here Login,
        /// carries this attribute.
        /// </summary>
        [ExportCallback]
        private void Login()
        {
            CallJavascriptFunction(new JavascriptCallback
            {
                FunctionName = "login"
            });
        }
    }
}
