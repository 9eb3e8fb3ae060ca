using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Utils.Logger;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Utils.Json;
using Sollanix.QUAMEVIK.ToolKit.Utils.Used.Md5;
using Sollanix.QUAMEVIK.ToolKit.Utils.Revit.Util;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using DevExpress.Xpf.Docking;
using Sollanix.QUAMEVIK.ToolKit.Utils.Commands;
using Sollanix.ModBIM.MEPModel.API;
using Sollanix.ModBIM.MEPModel.AppAddin.ControlHelper;  //ControlHelper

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

            // The view model is created per window from the application, so each dialog starts
            // with its own state.
            this.DataContext = new SpeedConnectViewModel(uiApplication);

            Sollanix.QUAMEVIK.ToolKit.Utils.Common.ShareFunctions.InitDialogBehavior(this);
        }
    }
}
