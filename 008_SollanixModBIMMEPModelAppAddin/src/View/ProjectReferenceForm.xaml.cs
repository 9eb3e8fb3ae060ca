/*
 * Code-behind for the project reference window, a BaseWindow that gets the toolkit's shared dialog
 * behavior after its markup loads. On Closing it passes itself to the cancel method of
 * ProjectReferenceViewModel. The DataContext must therefore be that view model before the window
 * closes, or the cast gives null.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    /// <summary>
    /// 项目参照
    /// </summary>
    public partial class ProjectReferenceForm : BaseWindow
    {
        public ProjectReferenceForm()
        {
            InitializeComponent();

            Sollanix.QUAMEVIK.ToolKit.Utils.Common.ShareFunctions.InitDialogBehavior(this);
        }

        /// <summary>
        /// form的关闭时，调用取消按钮的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProjectReferenceForm_OnClosing(object sender, CancelEventArgs e)
        {
            (this.DataContext as ProjectReferenceViewModel).CancelButtonClick(this);
        }
    }
}
