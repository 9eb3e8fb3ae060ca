/*
 * A one-way-friendly WPF binding converter that maps a bool to Visibility, turning false into
 * Collapsed rather than Hidden, and maps Visibility back to bool.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.MVVM.Converters
{ 
 public class BoolToVisibilityConverter: IValueConverter
 { 
  [MethodImpl(MethodImplOptions.NoInlining)] public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  { 
   // A null value gives Collapsed; any other value is cast to bool, so a non-bool input throws
   // InvalidCastException.
   return value != null && (bool)value ? Visibility.Visible : Visibility.Collapsed;
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
  { 
   // Anything that is not a Visibility, including null, counts as Collapsed, so only Visible maps
   // back to true and Hidden gives false.
   return ((value as Visibility? ?? Visibility.Collapsed) == Visibility.Visible);
  }
 }
}
