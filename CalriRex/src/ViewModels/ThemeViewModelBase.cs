/*
 * Holds theme colours as string properties for view models that derive from this class. Each
 * setter passes its backing field, the new value and the property's own name to SetProperty from
 * ViewModelBase. Values are stored as given: nothing here parses, checks or defaults the colour
 * text, so an unset colour stays null.
 */
namespace CalriRex.ViewModels
{
    public abstract class ThemeViewModelBase : ViewModelBase
    {
        private string _backgroundColor;
        public string BackgroundColor
        {
            get { return _backgroundColor; }
            // nameof keeps the name passed to SetProperty in step with the property if it is
            // renamed.
            set { SetProperty(ref _backgroundColor, value, nameof(BackgroundColor)); }
        }

        private string _titleBackgroundColor;
        public string TitleBackgroundColor
        {
            get { return _titleBackgroundColor; }
            set { SetProperty(ref _titleBackgroundColor, value, nameof(TitleBackgroundColor)); }
        }

        /// <summary>
        /// The auctions, bids, watches and contact button colours sit beside the primary and
        /// default ones as independent fields, and none falls back to another when left unset.
        /// </summary>
        private string _auctionsButtonColor;
        public string AuctionsButtonColor
        {
            get { return _auctionsButtonColor; }
            set { SetProperty(ref _auctionsButtonColor, value, nameof(AuctionsButtonColor)); }
        }

        private string _bidsButtonColor;
        public string BidsButtonColor
        {
            get { return _bidsButtonColor; }
            set { SetProperty(ref _bidsButtonColor, value, nameof(BidsButtonColor)); }
        }

        private string _watchesButtonColor;
        public string WatchesButtonColor
        {
            get { return _watchesButtonColor; }
            set { SetProperty(ref _watchesButtonColor, value, nameof(WatchesButtonColor)); }
        }

        private string _contactButtonColor;
        public string ContactButtonColor
        {
            get { return _contactButtonColor; }
            set { SetProperty(ref _contactButtonColor, value, nameof(ContactButtonColor)); }
        }

        private string _primaryButtonColor;
        public string PrimaryButtonColor
        {
            get { return _primaryButtonColor; }
            set { SetProperty(ref _primaryButtonColor, value, nameof(PrimaryButtonColor)); }
        }

        private string _defaultButtonColor;
        public string DefaultButtonColor
        {
            get { return _defaultButtonColor; }
            set { SetProperty(ref _defaultButtonColor, value, nameof(DefaultButtonColor)); }
        }
    }
}
