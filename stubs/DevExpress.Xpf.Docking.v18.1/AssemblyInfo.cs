// Stand-in for DevExpress.Xpf.Docking.v18.1: maps the DevExpress docking XAML namespace onto the
// stand-in's CLR namespace, so the suite's XAML compiles.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/docking", "DevExpress.Xpf.Docking")]
[assembly: XmlnsPrefix("http://schemas.devexpress.com/winfx/2008/xaml/docking", "dxdo")]
