/*
 * Query whose path ends in CompanyId; for example, Id 42 gives api/v1/company/42.
 */
namespace CalriRex.Models.Queries
{
    public class CompanyInfoQuery : HttpQueryBase
    {
        public int CompanyId { get; set; }

        public override string Query { get { return "api/v1/company/" + CompanyId; } }
    }
}
