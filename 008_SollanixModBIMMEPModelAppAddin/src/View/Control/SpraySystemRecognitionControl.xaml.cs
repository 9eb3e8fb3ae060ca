/*
 * Code-behind for the spray system recognition control. Its only behaviour is the constructor,
 * which calls InitializeComponent to load the layout and bindings declared in XAML.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View.Control
{
    /// <summary>
    /// SpraySystemRecognitionControl.xaml 的交互逻辑
    /// </summary>
    public partial class SpraySystemRecognitionControl
    {
        public SpraySystemRecognitionControl()
        {
            InitializeComponent();
        }
    }
}
