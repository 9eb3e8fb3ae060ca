/*
 * Maps a boolean to Visibility: true shows, null or false collapses.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Helper
{
	public class BoolToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return value != null && (bool)value ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Only Visible converts back to true; Hidden, Collapsed or a non-Visibility value give
			// false.
			var val = value as Visibility?;
			return val == Visibility.Visible;
		}
	}
}
