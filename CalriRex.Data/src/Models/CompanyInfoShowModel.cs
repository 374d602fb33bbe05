/*
 * Names a company by its integer Id, with no other data.
 */
namespace CalriRex.Data.Models
{
    public class CompanyInfoShowModel
    {
        public int Id { get; set; }
    }
}
