/*
 * JSON argument model for CompanyInfo.Show, carrying the identifier to show.
 */
namespace CalriRex.Bridge.V1.Models
{
    public class CompanyInfoShowArgs
    {
        public int Id { get; set; }
    }
}
