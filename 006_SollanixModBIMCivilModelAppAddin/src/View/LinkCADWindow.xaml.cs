/*
 * Code-behind for an options panel attached to a file dialog through ParentDlg. It offers six
 * placement choices for linking a CAD file and exposes the chosen placement and the
 * only-current-view check box to callers. On load it subscribes to the parent dialog's file,
 * folder and filter change events.
 */
using Autodesk.Revit.DB;
using DevExpress.Xpf.Grid;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.Windows;
using System.Windows.Controls;
using Sollanix.QUAMEVIK.ToolKit.Dialogs;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    /// LinkCADWindow.xaml interaction logic
    /// </summary>
    public partial class LinkCADWindow : WindowAddOnBase
    {
        private bool is3DView = false;
        
        public LinkCADWindow()
        {
            InitializeComponent();
            InitData();
        }

        /// <summary>
        /// Handlers are added on each Loaded event and are never removed in this class.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ParentDlg.EventFileNameChanged += new PathChangedEventHandler(ParentDlg_EventFileNameChanged);
            ParentDlg.EventFolderNameChanged += new PathChangedEventHandler(ParentDlg_EventFolderNameChanged);
            ParentDlg.EventFilterChanged += new FilterChangedEventHandler(ParentDlg_EventFilterChanged);
        }

        public void InitData()
        {
            // The list is cleared first so that a repeat call does not append a second set of six
            // entries.
            comboBoxPlacement.Items.Clear();
            comboBoxPlacement.Items.Add("绝对高度");
            comboBoxPlacement.Items.Add("自定义高度");
            comboBoxPlacement.Items.Add("当前视图标高");
            comboBoxPlacement.Items.Add("当前视图标高处视图基线");
            comboBoxPlacement.Items.Add("当前工程标高");
            comboBoxPlacement.Items.Add("当前工程标高处视图基线");
            // The default is index 1, the second entry, which GetcomboBoxPlacement maps to
            // ImportPlacement.Origin.
            comboBoxPlacement.SelectedIndex = 1;
        }

        public bool GetCBOnlyCurrentView()
        {
            // The nullable IsChecked is cast to a plain bool holding the box's checked state.
            return (bool)cbOnlyCurrentView.IsChecked;
        }

        public ImportPlacement GetcomboBoxPlacement()
        {
            // Origin is also the result for any index outside 0–5, such as -1 when nothing is
            // selected.
            ImportPlacement placement = ImportPlacement.Origin;
            // Indices follow the order used in InitData: 0 and 3 give Centered, 1 and 5 give
            // Origin, and 2 and 4 give Shared. For example, the fourth entry (index 3) yields
            // Centered.
            switch (comboBoxPlacement.SelectedIndex)
            {
                case 0:
                case 3:
                    placement = ImportPlacement.Centered;
                    break;
                case 1:
                case 5:
                    placement = ImportPlacement.Origin;
                    break;
                case 2:
                    placement = ImportPlacement.Shared;
                    break;
                case 4:
                    placement = ImportPlacement.Shared;
                    break;
            }
            return placement;
        }
        private void ParentDlg_EventFilterChanged(IFileDlgExt sender, int index)
        {
        }

        private void ParentDlg_EventFolderNameChanged(IFileDlgExt sender, string filePath)
        {
        }

        private void ParentDlg_EventFileNameChanged(IFileDlgExt sender, string filePath)
        {
        }
    }
}
