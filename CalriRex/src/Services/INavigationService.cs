using System.Collections.Generic;
using System.Threading.Tasks;
using CalriRex.Views;
using Xamarin.Forms;

namespace CalriRex.Services
{
    /// <summary>
    /// Provides a method for diplaying alerts to user
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// The navigation bar displayed at top of the screen
        /// </summary>
        NavigationPage MainPage { get; }

        /// <summary>
        /// The root (main) page that is displayed by the hamburger menu.  Not set until the main page is initialized.
        /// </summary>
        PageBase RootPage { get; set; }
        
        /// <summary>
        /// The launch (first) page that is displayed once the main page is initialized.
        /// </summary>
        PageBase StartPage { get; set; }

        /// <summary>
        /// The current modal page that's being displayed.  Modal pages (504 Error Page, App Version Page, Filter Page) will display on top of main page.
        /// </summary>
        Page CurrentModal { get; }

        /// <summary>
        /// The URL of the page that is currently shown.
        /// </summary>
        string CurrentUrl { get; }

        /// <summary>
        /// Whether there is a page to go back to.
        /// </summary>
        bool CanGoBack { get; }

        /// <summary>
        /// Displays and alert with one button
        /// </summary>
        /// <param name="title">The alert title</param>
        /// <param name="message">The alert message</param>
        /// <param name="cancel">Cancel button text</param>
        /// <returns>Task</returns>
        Task DisplayAlert(string title, string message, string cancel);
        
        /// <summary>
        /// Displays an active sheet with buttons
        /// </summary>
        /// <typeparam name="T">Type of data passed when an option is selected</typeparam>
        /// <param name="title">The dialog message</param>
        /// <param name="cancel">Cancel option text and result message</param>
        /// <param name="destruction">Destruction option text and result message</param>
        /// <param name="buttons">All buttons to display</param>
        /// <returns>selected option message</returns>
        Task<T> DisplayActionSheet<T>(string title, KeyValuePair<string, T>? cancel, KeyValuePair<string, T>? destruction, params KeyValuePair<string, T>[] buttons);
    }
}
