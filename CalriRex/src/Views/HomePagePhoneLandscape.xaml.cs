/*
 * Page whose layout is declared in XAML and built on construction.
 */
using Xamarin.Forms;

namespace CalriRex.Views
{
    public partial class HomePagePhoneLandscape : PageBase
    {
        public HomePagePhoneLandscape ()
            : base (null)
        {
            // Loads the XAML layout; without it, named elements stay null.
            InitializeComponent ();
        }
    }
}
