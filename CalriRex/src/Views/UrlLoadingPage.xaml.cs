/*
 * Page whose view model PageBase resolves from the given type, with its layout from XAML.
 */
using System;
using Xamarin.Forms;

using CalriRex.ViewModels;

namespace CalriRex.Views
{
	public partial class UrlLoadingPage : PageBase
	{
		public UrlLoadingPage (Type viewModelType) : base (viewModelType)
		{
			InitializeComponent ();
		}
	}
}
