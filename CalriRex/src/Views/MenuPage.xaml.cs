using CalriRex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CalriRex.Models;
using System.Threading.Tasks;

namespace CalriRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : PageBase
    {
        /// <summary>
        /// Hosts the slide-in drawer; expects ViewModel to be a MenuPageViewModel, since every
        /// handler casts to it without a null check.
        /// </summary>
        public MenuPage(System.Type viewModelType)
            : base(viewModelType)
        {
            InitializeComponent();

            var vm = ViewModel as MenuPageViewModel;

            //Set the layout's width and height to the view model, so that it can be used as parameters when binding the view
            vm.LayoutWidth = MainLayout.Width;
            // Read before the first layout pass, so these sizes are the element's unset values
            // until OnSizeChanged passes the measured ones.
            vm.LayoutHeight = MainLayout.Height;

            //Register for events
            vm.MenuHiding += OnMenuHiding;

            // Re-snaps an open drawer when the page resizes; a closed drawer already lies off the
            // right edge and needs no move.
            SizeChanged += OnSizeChanged;
        }

        bool _isDrawerOpen;

        async void OnMenuHiding(object sender, System.EventArgs e)
        {
            await CloseDrawer(); //The drawer should be closed and disappeared from view after a menu item has been selected

            (ViewModel as MenuPageViewModel).OnMenuDrawerClosed();
        }

        /// <summary>
        /// The drawer is open by default
        /// </summary>
        protected async override void OnAppearing()
        {
            await OpenDrawer();

            base.OnAppearing();
        }

        void OnSizeChanged(object sender, System.EventArgs e)
        {
            var vm = ViewModel as MenuPageViewModel;
            vm.LayoutWidth = MainLayout.Width;
            vm.LayoutHeight = MainLayout.Height;

            if (_isDrawerOpen)
            {
                Drawer.Layout(GetDrawerBounds());
            }
        }

        Rectangle GetDrawerBounds()
        {
            // Keeps Y, width and height and puts the right edge on the layout's right edge, e.g.
            // 300 wide in 450 gives X = 150.
            return new Rectangle(MainLayout.Width - Drawer.Width, Drawer.Y, Drawer.Width, Drawer.Height);
        }

        async Task OpenDrawer()
        {
            await Drawer.LayoutTo(GetDrawerBounds(), 250, Easing.CubicIn);

            // Set only after the slide ends, so a resize during the animation does not re-snap the
            // drawer.
            _isDrawerOpen = true;
        }

        async Task CloseDrawer()
        {
            // X equal to the layout width places the drawer just past the right edge, out of view.
            var bounds = new Rectangle(MainLayout.Width, Drawer.Y, Drawer.Width, Drawer.Height);
            await Drawer.LayoutTo(bounds, 250, Easing.CubicInOut);

            _isDrawerOpen = false;
        }

        public async void OnMenuTapped(object sender, System.EventArgs args)
        {
            await CloseDrawer();

            (ViewModel as MenuPageViewModel).OnMenuDrawerClosed();
        }

        public async void OnMenuItemTapped(object sender, ItemTappedEventArgs args)
        {
            await CloseDrawer();

            (ViewModel as MenuPageViewModel).OnMenuDrawerClosed();

            // The drawer closes and the view model is told before this check, so a tap with no
            // item still dismisses the menu.
            if (args.Item == null)
                return;

            var listView = sender as ListView;

            if (listView == null)
                return;
            
            // Clearing the selection lets the same entry be tapped again.
            listView.SelectedItem = null;

            (ViewModel as MenuPageViewModel).OnMenuItemSelected(args.Item as Models.MenuItem);
        }
    }
}
