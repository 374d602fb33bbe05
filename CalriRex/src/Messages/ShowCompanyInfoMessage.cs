/*
 * Message carrying the CompanyModel that ShowCompanyInfoCommand loaded and broadcasts.
 */
using CalriRex.Models;

namespace CalriRex.Messages
{
    public class ShowCompanyInfoMessage
    {
        public CompanyModel Model { get; set; }
    }
}
