/*
 * Base page that resolves its view model from a type and forwards appearing, disappearing and
 * hardware back events to it when one is set.
 */
using System;

using Xamarin.Forms;

using CalriRex.Data.Services;
using CalriRex.ViewModels;

namespace CalriRex.Views
{
	public abstract class PageBase : ContentPage
	{
		public PageBase(Type viewModelType = null)
		{
		    if (viewModelType != null)
            {
                // If the resolved object is not a ViewModelBase, BindingContext stays null and the
                // forwarding below is skipped.
                BindingContext = Resolver.Resolve(viewModelType) as ViewModelBase;
            }     
		}

		public ViewModelBase ViewModel
		{
			get { return BindingContext as ViewModelBase; }
		}

		protected override void OnAppearing() 
		{
			if (ViewModel != null) 
			{
				ViewModel.OnAppearing();
			}
			base.OnAppearing ();
		}

		protected override void OnDisappearing() 
		{
			if(ViewModel != null)
			{
				ViewModel.OnDisappearing();
			}
			base.OnDisappearing();
		}

		protected override bool OnBackButtonPressed ()
		{
			if (ViewModel != null)
			{
				// The view model's answer replaces the default back handling entirely.
				return ViewModel.OnHardwareBackButtonPressed();
			}
			return base.OnBackButtonPressed ();
		}
	}
}
