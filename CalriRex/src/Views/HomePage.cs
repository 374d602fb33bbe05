/*
 * Hands the view model type and both orientation views to the base page, and shows no navigation
 * bar.
 */
using CalriRex.ViewModels;
using Xamarin.Forms;

namespace CalriRex.Views
{
    public class HomePage : OrientationSpecificViewPage
	{
        public HomePage(System.Type viewModelType, PageBase portraitViewPage, PageBase landscapeViewPage)
            : base(viewModelType, portraitViewPage, landscapeViewPage)
        {
            // Takes effect only when this page is pushed inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
	}
}
