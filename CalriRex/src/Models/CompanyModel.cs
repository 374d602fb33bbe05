/*
 * Company record returned by the repository lookup in ShowCompanyInfoCommand and carried in
 * ShowCompanyInfoMessage. It holds the Id, the name and postal fields, and phone, fax, email and
 * internet address strings.
 */
namespace CalriRex.Models
{
    public class CompanyModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Zip { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string InternetAddress { get; set; }
    }
}
