/*
 * Wraps a command that takes a phone number string and hands a tel: URI to the platform to dial
 * it.
 */
using System;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class CallCompanyCommand : CommandBase
    {
        public CallCompanyCommand()
        {
            Command = new Command<string>(phone =>
            {
                Device.OpenUri(new Uri("tel:" + phone));
            });
        }
    }
}
