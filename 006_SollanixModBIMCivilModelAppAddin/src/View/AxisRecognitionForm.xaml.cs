/*
 * Code-behind for the axis-grid recognition window; the constructor loads the XAML and then
 * applies the shared dialog behaviour helper to the window.
 */
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using System.Windows;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    /// 轴网识别界面窗口
    /// </summary>
    public partial class AxisRecognitionForm
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public AxisRecognitionForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
        }
    }
}
