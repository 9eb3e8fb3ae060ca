/*
 * Converts between an enum property and radio buttons. Each button gives its member's name as
 * ConverterParameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Helper
{
    /// <summary>
    /// 单选按钮与枚举属性的转换：按钮在属性等于参数所写的枚举成员时选中，选中时把该成员写回属性
    /// </summary>
    public class EnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && value.ToString() == parameter as string;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An unchecked button returns Binding.DoNothing, which keeps the value the checked
            // button wrote. A parameter that names no member makes Enum.Parse throw.
            return value is bool isChecked && isChecked ? Enum.Parse(targetType, (string)parameter) : Binding.DoNothing;
        }
    }
}
