/*
 * Inverts a bool for WPF bindings in both directions, and doubles as a markup extension so XAML
 * can use it inline without declaring a resource.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Windows.Markup;

namespace Sollanix.QUAMEVIK.ToolKit.MVVM.Converters
{
  public class BoolToOppositeBoolConverter : MarkupExtension, IValueConverter
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Only bool or nullable bool targets are accepted; a null value yields false rather than
      // null, and a non-bool value fails at the cast.
      if (targetType != typeof (bool) && targetType != typeof (bool?))
        throw new InvalidOperationException("目标类型必须是Boolean类型");
      return value != null && !(bool) value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Same rule as Convert, since inverting is its own inverse: true gives false and false gives
      // true.
      if (targetType != typeof (bool) && targetType != typeof (bool?))
        throw new InvalidOperationException("目标类型必须是Boolean类型");
      return value != null && !(bool) value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      return (object) this;
    }
  }
}
