/*
 * Code-behind for a form defined in XAML. The constructor only runs InitializeComponent, so the
 * form's content comes from its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Window = System.Windows.Window;


namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    // ReSharper disable once UnusedMember.Global
    public partial class DangerousLevelInfomationForm
    {
        public DangerousLevelInfomationForm()
        {
            InitializeComponent();
        }
    }
}
