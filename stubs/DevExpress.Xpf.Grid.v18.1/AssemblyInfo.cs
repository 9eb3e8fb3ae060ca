// Stand-in for DevExpress.Xpf.Grid.v18.1: maps the DevExpress grid XAML namespace onto the stand-in's
// CLR namespace, so the suite's XAML compiles.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]
[assembly: XmlnsPrefix("http://schemas.devexpress.com/winfx/2008/xaml/grid", "dxg")]
