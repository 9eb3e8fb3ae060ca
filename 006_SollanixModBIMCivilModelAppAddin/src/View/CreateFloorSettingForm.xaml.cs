/*
 * Code-behind for a floor-creation settings window. It builds the XAML content and then passes the
 * window to the shared dialog setup, with no further logic.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Grid;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using ToolTip = System.Windows.Controls.ToolTip;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    /// CreateFloorSettingForm.xaml interaction logic
    /// </summary>
    public partial class CreateFloorSettingForm : Window
    {
        public CreateFloorSettingForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
        }
    }
}
