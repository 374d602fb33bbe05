/*
 * Page whose layout comes from its paired XAML markup; it passes null to the PageBase constructor.
 */
using Xamarin.Forms;

namespace CalriRex.Views 
{
	public partial class HomePagePhone : PageBase
	{
		public HomePagePhone () : base (null)
		{
			InitializeComponent ();
		}
	}
}
