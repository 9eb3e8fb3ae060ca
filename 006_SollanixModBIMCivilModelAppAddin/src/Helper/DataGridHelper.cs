/*
 * Walks the WPF visual tree to find descendants of a type and to reach a DataGrid's row and cell
 * containers. GetCell relies on GetRow and GetVisualChild; both GetCell and GetRow scroll an
 * unrealized item into view so the grid generates its container.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Helper
{
	public static class DataGridHelper
	{
		/// <summary>
		/// Depth-first and lazy: each child is checked, then its own descendants are searched
		/// before the next sibling, so matches nested inside a match are yielded too; the parent
		/// itself is never returned.
		/// </summary>
		public static IEnumerable<T> FindChildren<T>(DependencyObject parent) where T : class
		{
			int nChildCount = VisualTreeHelper.GetChildrenCount(parent);

			if (nChildCount > 0)
			{
				// search children
				for (int nCount = 0; nCount < nChildCount; nCount++)
				{
					DependencyObject child = VisualTreeHelper.GetChild(parent, nCount);

					T childType = child as T;
					if (childType != null)
					{
						yield return (T)childType;
					}

					// recursive search children of child
					foreach (T childOfChild in FindChildren<T>(child))
					{
						yield return childOfChild;
					}
				}
			}
		}

		/// <summary>
		/// This method search specific cell form grid
		/// </summary>
		/// <param name="dataGrid"></param>
		/// <param name="rowIndex"></param>
		/// <param name="columnIndex"></param>
		/// <returns></returns>
		public static DataGridCell GetCell(this DataGrid dataGrid, int rowIndex, int columnIndex)
		{
			var row = dataGrid.GetRow(rowIndex);
			if (row != null)
			{
				DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
				if (presenter == null)
				{
					// The row's template may not be applied yet, leaving no presenter in its
					// visual tree; applying it builds one.
					row.ApplyTemplate();
					presenter = GetVisualChild<DataGridCellsPresenter>(row);
				}
				DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
				if (cell == null)
				{
					// A cell outside the viewport may not be generated; scrolling its column into
					// view realizes it, though the result can still be null.
					dataGrid.ScrollIntoView(row.Item, dataGrid.Columns[columnIndex]);
					cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
				}
				return cell;
			}
			return null;
		}

		/// <summary>
		/// This method search specific row form grid
		/// </summary>
		/// <param name="dataGrid"></param>
		/// <param name="rowIndex"></param>
		/// <returns></returns>
		public static DataGridRow GetRow(this DataGrid dataGrid, int rowIndex)
		{
			if (rowIndex < 0 ||
				rowIndex >= dataGrid.Items.Count)
			{
				return null;
			}
			var rowContainer = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
			if (rowContainer == null)
			{
				// A virtualized row has no container until laid out and scrolled into view, so the
				// lookup is retried after both.
				dataGrid.UpdateLayout();
				dataGrid.ScrollIntoView(dataGrid.Items[rowIndex]);
				rowContainer = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
			}
			return rowContainer;
		}

		/// <summary>
		/// This method search specific Visual child from grid
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="parent"></param>
		/// <returns></returns>
		public static T GetVisualChild<T>(Visual parent) where T : Visual
		{
			// Each child is tested before its subtree; the first hit ends the search, and no match
			// returns null.
			T child = default(T);

			var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < numVisuals; i++)
			{
				Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
				child = v as T;
				if (child == null)
				{
					child = GetVisualChild<T>(v);
				}
				if (child != null)
				{
					break;
				}
			}
			return child;
		}
	}
}
