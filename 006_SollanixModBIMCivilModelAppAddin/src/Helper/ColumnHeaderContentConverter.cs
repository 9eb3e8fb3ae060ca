/*
 * Passes header text through, substituting "Unhandled" for null, empty or non-string values;
 * converting back returns the value unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Helper
{
	public class ColumnHeaderContentConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				// A non-string value becomes null here, so it also takes the "Unhandled" path.
				var columnHeaderContent = value as string;
				if (string.IsNullOrEmpty(columnHeaderContent))
				{
					return "Unhandled";
				}
				return columnHeaderContent;
			}
			catch
			{
				return "Unhandled";
			}
		}

		public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
		{
			return value;
		}
	}
}
