namespace CalriRex.Droid.Core
{
    public partial class Resource
    {
        public partial class Raw
        {
            public const int companyInfo = 2131623936;
            public const int menu = 2131623937;
        }
    }
}
