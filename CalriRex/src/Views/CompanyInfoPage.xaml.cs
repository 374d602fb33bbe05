/*
 * Passes a view model type to the PageBase constructor, then loads this page's XAML-defined
 * controls.
 */
using System;
using Xamarin.Forms;

namespace CalriRex.Views
{	
	public partial class CompanyInfoPage : PageBase
	{
		public CompanyInfoPage(Type viewModelType) : base(viewModelType)
		{
			// Runs after the base constructor has finished with the view model type.
			InitializeComponent ();
		}
	}
}
