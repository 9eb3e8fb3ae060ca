/*
 * Resolves a grid column's header caption from a multi-binding whose first value is an
 * ICadSheetDistinguishView and second a GridColumn, falling back to "Unhandled" whenever it
 * cannot.
 */
using DevExpress.Xpf.Grid;
using Sollanix.ModBIM.CivilModel.AppAddin.Interface;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Helper
{
	public class BindingsToColumnHeaderContentConverter : DependencyObject, IMultiValueConverter
	{
		object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				var viewModel = values[0] as ICadSheetDistinguishView;
				var columnHeaderContent = values[1] as GridColumn;

				// The caption is picked by the column's VisibleIndex: with three captions, index 2
				// yields the third and index 3 yields "Unhandled".
				if (viewModel != null && columnHeaderContent != null &&
					viewModel.GetColumnHeaderCaptions().Count > columnHeaderContent.VisibleIndex)
				{
					return viewModel.GetColumnHeaderCaptions()[columnHeaderContent.VisibleIndex];
				}
				return "Unhandled";
			}
			catch
			{
				return "Unhandled";
			}
		}

		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
