// Stand-in for Autodesk AdWindows: Autodesk.Windows.RibbonButton, a ribbon item running its command handler.
using System.Windows.Controls;
using System.Windows.Input;

namespace Autodesk.Windows
{
    public class RibbonButton : RibbonItem
    {
        public ICommand CommandHandler { get; set; }
        public bool IsCheckable { get; set; }
        public Orientation Orientation { get; set; }
    }
}
