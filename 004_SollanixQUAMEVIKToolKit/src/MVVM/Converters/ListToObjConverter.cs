/*
 * A pass-through binding converter that returns its input unchanged in both directions and, as a
 * MarkupExtension, can be written inline in XAML.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.MVVM.Converters
{ 
 public class ListToObjConverter: System.Windows.Markup.MarkupExtension, System.Windows.Data.IValueConverter
 { 
  [MethodImpl(MethodImplOptions.NoInlining)] public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
  { 
   return value;
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
  { 
   return value;
  }
  [MethodImpl(MethodImplOptions.NoInlining)] public override object ProvideValue(IServiceProvider serviceProvider)
  { 
   // Returning this instance lets the markup-extension syntax supply the converter itself as a
   // binding's Converter, with no resource declaration needed.
   return this;
  }
 }
}
