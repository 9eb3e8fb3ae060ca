/*
 * Code-behind for the automatic pipe chamfer window: the constructor loads the XAML, binds it to a
 * PipeChamferViewModel built from the UIApplication, then applies the shared dialog behavior.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    /// <summary>
    /// 管道自动倒角界面窗口
    /// </summary>
    public partial class PipeChamferSetting
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public PipeChamferSetting(UIApplication uiApplication)
        {
            InitializeComponent();
            DataContext = new PipeChamferViewModel(uiApplication);
            ShareFunctions.InitDialogBehavior(this);
        }
    }
}
