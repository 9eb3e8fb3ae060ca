/*
 * Code-behind for a panel derived from WindowAddOnBase that shows linking options for a CAD file.
 * The constructor fills the placement combo box. Loaded then subscribes to the path and filter
 * events of the parent file dialog. Callers read the choices through two getters. One returns the
 * only-current-view flag. The other turns the combo box's selected index into a Revit
 * ImportPlacement value, so the order of the combo box items and the switch cases must stay in
 * step.
 */
using System.Windows;
using System.Windows.Controls;
using Sollanix.QUAMEVIK.ToolKit.Dialogs;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Application = Autodesk.Revit.ApplicationServices.Application;
 


namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    /// <summary>
    /// LinkCADWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LinkCADWindow : WindowAddOnBase
    {
        private bool is3DView = false;

        public LinkCADWindow()
        {
            InitializeComponent();
            // InitData must follow InitializeComponent, because comboBoxPlacement exists only
            // after the markup is loaded.
            InitData();
          
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ParentDlg.EventFileNameChanged += new PathChangedEventHandler(ParentDlg_EventFileNameChanged);
            ParentDlg.EventFolderNameChanged += new PathChangedEventHandler(ParentDlg_EventFolderNameChanged);
            ParentDlg.EventFilterChanged += new FilterChangedEventHandler(ParentDlg_EventFilterChanged);
        }
        
        /// <summary>
        /// 初始化相关数据
        /// </summary>
        public void InitData()
        {
            // Clearing first means calling InitData again resets the six entries instead of adding
            // them twice.
            comboBoxPlacement.Items.Clear();
            comboBoxPlacement.Items.Add("放在不可见的标高上");
            comboBoxPlacement.Items.Add("放在当前视图中");
            comboBoxPlacement.Items.Add("当前视图居中");
            comboBoxPlacement.Items.Add("保持原有图纸坐标");
            comboBoxPlacement.Items.Add("自动输入坐标");
            comboBoxPlacement.Items.Add("原点对原点");
            // Index 1 is the default. GetcomboBoxPlacement maps it to ImportPlacement.Origin.
            comboBoxPlacement.SelectedIndex = 1;
        }

 

        public bool GetCBOnlyCurrentView()
        {
            // The check box must hold true or false. If its IsChecked is null, reading .Value
            // throws InvalidOperationException.
            return cbOnlyCurrentView.IsChecked.Value;
        }


        /// <summary>
        /// Import placement
        /// 导入位置
        /// </summary>
        /// <returns></returns>
        public ImportPlacement GetcomboBoxPlacement()
        {
            // Origin is the starting value, so an index outside 0 to 5, such as -1 when nothing is
            // selected, returns Origin.
            ImportPlacement placement = ImportPlacement.Origin;
            // The mapping by index is 0 and 3 to Shared, 1 and 5 to Origin, and 2 and 4 to
            // Centered. For example, choosing the fourth entry (index 3) yields Shared.
            switch (comboBoxPlacement.SelectedIndex)
            {
                case 0:
                case 3:
                    placement = ImportPlacement.Shared;
                    break;
                case 1:
                case 5:
                    placement = ImportPlacement.Origin;
                    break;
                case 2:
                    placement = ImportPlacement.Centered;
                    break;
                case 4:
                    placement = ImportPlacement.Centered;
                    break;
                default:
                    break;
            }
            return placement;
        }

        
        #region 告诉其他Dlg.选择的文件已更改
        void ParentDlg_EventFilterChanged(IFileDlgExt sender, int index)
        {
        }

        void ParentDlg_EventFolderNameChanged(IFileDlgExt sender, string filePath)
        {
        }

        void ParentDlg_EventFileNameChanged(IFileDlgExt sender, string filePath)
        {
        }

        #endregion
    }
}
