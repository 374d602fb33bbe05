using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CalriRex.Views;
using CalriRex.ViewModels;

namespace CalriRex.Views
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class WebViewPage : PageBase
    {
        public WebViewPage(Type viewModelType) : base(viewModelType)
        {
            // Hides the navigation bar while this page sits inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
        }
            
        protected override bool OnBackButtonPressed()
        {
            // The view model handles the hardware back press first; returning true consumes it, so
            // the page stays open.
            if (ViewModel.OnHardwareBackButtonPressed())
                return true;
            
            // Not base: PageBase would ask the view model a second time.
            return false;
        }

        protected void OnReturnToCyledex(object sender, EventArgs e)
        {
            // The as-cast gives null when the page was built with another view model type, and the
            // handler then does nothing.
            var viewModel = ViewModel as WebViewPageViewModel;
            if (viewModel == null) return;
            viewModel.ReturnToCyledex();
        }
    }
}
