/*
 * Binding converter that inverts a bool; any other input, null included, becomes false, and
 * converting back is not supported.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

namespace CalriRex.Views
{
	public class NegateBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is bool))
			{
			    return false;
			}
			return !(bool)value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
