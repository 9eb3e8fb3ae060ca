/*
 * Code-behind for the speed connect settings window. It builds its markup, binds a new
 * SpeedConnectViewModel created from the Revit UIApplication, and then applies the toolkit's
 * shared dialog behavior.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using DevExpress.Xpf.Docking;
using Sollanix.ModBIM.MEPModel.API;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    /// <summary>
    /// SpeedConnectSetting.xaml 的交互逻辑
    /// </summary>
    public partial class SpeedConnectSetting : Window
    {
        public SpeedConnectSetting(UIApplication uiApplication)
        {
            InitializeComponent();

            // The view model gets its own UIApplication, so bindings in the markup work against
            // the Revit session that opened this window.
            this.DataContext = new SpeedConnectViewModel(uiApplication);

            Sollanix.QUAMEVIK.ToolKit.Utils.Common.ShareFunctions.InitDialogBehavior(this);
        }
    }
}
