/*
 * A WPF binding converter that maps Visibility to bool, the reverse of BoolToVisibilityConverter,
 * treating Hidden and non-Visibility input as false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.MVVM.Converters
{ 
 public class VisibilityToBoolConverter: IValueConverter
 { 
  [MethodImpl(MethodImplOptions.NoInlining)] public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  { 
   // Null or any non-Visibility value counts as Collapsed, so only Visibility.Visible yields true.
   return ((value as Visibility? ?? Visibility.Collapsed) == Visibility.Visible);
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
  { 
   // A null value gives Collapsed; a non-null value must be a bool or the cast throws
   // InvalidCastException.
   return value != null && (bool)value ? Visibility.Visible : Visibility.Collapsed;
  }
 }
}
