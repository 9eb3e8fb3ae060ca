/*
 * Colors a grid cell red when the sheet view model rejects the cell's text, and otherwise returns
 * null. The multi-binding must supply the view model, the column, the row and the cell text in
 * that order. Any other first value, or any failure while reading the values, also gives null.
 */
using Sollanix.ModBIM.CivilModel.AppAddin.Interface;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Helper
{
    /// <summary>
    /// 绑定转换为基于值检测
    /// </summary>
    public class BindingToColorConverter : DependencyObject, IMultiValueConverter
    {
        /// <summary>
        /// 单元格物体填充色
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The catch swallows everything here: a short values array or a column or row that is
            // not a boxed int both end as null, with no error shown.
            try
            {
                //dll判定是否赋值错误
              if(values[0] is ICadSheetDistinguishView viewModel)
                {
                    // This is a direct unbox, so the bound value must be an int; a long or double
                    // throws and is caught.
                    int col = (int)values[1];
                    int row = (int)values[2];
                    string text = values[3] as string;
                    // The text goes by ref, but only the boolean result is used, so any change
                    // CheckCell makes to it is dropped.
                    if (!viewModel.CheckCell(ref text, row, col, false))
                    {
                        return new SolidColorBrush(Colors.Red);
                    }
                }
                return null;
            }
            catch { }
            return null;
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding is one-way only; any write-back from the cell throws.
            throw new NotSupportedException();
        }
    }
}
