/*
 * Maps Visibility to a boolean: only Visible is true, anything else false.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Helper
{
	public class VisibilityToBoolConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var val = value as Visibility?;
			return val == Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Back conversion: true shows, null or false collapses; a non-null value must be a
			// boolean for the cast.
			return value != null && (bool)value ? Visibility.Visible : Visibility.Collapsed;
		}
	}
}
