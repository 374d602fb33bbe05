/*
 * Binding converter from a color string to a Color: null or whitespace text gives Color.Default,
 * and any other text is parsed as hex.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace CalriRex.Views
{
	public class StringToColorConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Non-string values go through ToString, so any object's text form is what gets
			// parsed.
			string stringColor = value == null ? null : value.ToString ();
			if (string.IsNullOrWhiteSpace (stringColor))
			{
				return Color.Default;
			} 

			return Color.FromHex (stringColor);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
