using Autofac;
using CalriRex.Services.Contracts;
using CalriRex.ViewModels;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace CalriRex.Views
{
    public partial class HomePagePhoneLandscape : PageBase
    {
        /// <summary>
        /// Passes null to PageBase, so this page receives no view model.
        /// </summary>
        public HomePagePhoneLandscape()
            : base(null)
        {
            // Builds the layout declared in this partial class's markup.
            this.InitializeComponent();
        }
    }
}
