/*
 * Binding converter that yields true only for a string with at least one non-whitespace character;
 * non-strings, null included, give false.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace CalriRex.Views
{
	public class NotEmptyConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is string))
            {
                return false;
            }
            // For example, "  " gives false and " a" gives true.
            return !string.IsNullOrWhiteSpace(value as string);            
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
