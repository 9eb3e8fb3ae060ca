// Stand-in for DevExpress.Xpf.Core: DevExpress.Xpf.Core.Theme, a named visual theme.
namespace DevExpress.Xpf.Core
{
    public class Theme
    {
        public static readonly Theme Office2010Blue = new Theme("Office2010Blue");

        private Theme(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
