/*
 * Page that shows either a portrait page's content or a landscape page's content, depending on its
 * own shape. OnSizeAllocated records the orientation from width and height, and the SizeChanged
 * handler swaps in the matching page's Content.
 */
using Xamarin.Forms;
using System;
using CalriRex.ViewModels;
using CalriRex.Models;
using CalriRex.Data.Services;
using CalriRex.Services;

namespace CalriRex.Views
{	
	public partial class OrientationSpecificViewPage : PageBase
	{
		private PageBase _portraitViewPage;
		private PageBase _landscapeViewPage;
		private ScreenOrientation _orientation;
		
		public OrientationSpecificViewPage (Type viewModelType, PageBase portraitViewPage, PageBase landscapeViewPage) : base (viewModelType)
		{
			InitializeComponent ();

			_portraitViewPage = portraitViewPage;
			_landscapeViewPage = landscapeViewPage;

			base.SizeChanged += OnSizeChanged;
		}

		/// <summary>
		/// Logs on every size change, even when the orientation stays the same, then picks content
		/// by the last value stored in _orientation.
		/// </summary>
		void OnSizeChanged (object sender, EventArgs e)
		{
			Resolver.Resolve<ILoggingService>().Debug("Orientation changed");
			if (_orientation == ScreenOrientation.LANDSCAPE)
			{
				Content = _landscapeViewPage.Content;	
			}
			else
			{
				Content = _portraitViewPage.Content;
			}
		}

		protected override void OnSizeAllocated (double width, double height)
		{
			base.OnSizeAllocated (width, height);

			_orientation = GetOrientationFromSize(width, height);
		}

		/// <summary>
		/// Only a strictly wider size counts as landscape: 800x600 gives LANDSCAPE, while 600x600
		/// or 600x800 gives PORTRAIT.
		/// </summary>
		private ScreenOrientation GetOrientationFromSize (double width, double height)
		{
			if (width > height)
			{
				return ScreenOrientation.LANDSCAPE;
			}
			return ScreenOrientation.PORTRAIT;
		}
	}
}
