/*
 * Wraps a command that takes an email address and hands a mailto: URI to the platform mail
 * handler.
 */
using System;
using Xamarin.Forms;

namespace CalriRex.CommandHandlers
{
    public class EmailCompanyCommand : CommandBase
    {
        public EmailCompanyCommand()
        {
            Command = new Command<string>(email =>
            {
                Device.OpenUri(new Uri("mailto:" + email));
            });
        }
    }
}
