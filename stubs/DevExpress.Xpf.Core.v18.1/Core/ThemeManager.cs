// Stand-in for DevExpress.Xpf.Core: DevExpress.Xpf.Core.ThemeManager. Keeps the name of the theme the
// application chose; the stand-in controls draw with WPF's own look.
namespace DevExpress.Xpf.Core
{
    public static class ThemeManager
    {
        public static string ApplicationThemeName { get; set; }
    }
}
