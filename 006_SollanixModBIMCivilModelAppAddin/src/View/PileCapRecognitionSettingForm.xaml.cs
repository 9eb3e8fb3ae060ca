/*
 * Code-behind for a pile cap recognition settings window. For the given pile cap type, it replaces
 * its two view panels with StackPanels loaded from XAML resources named after that type, one in
 * gridCenter and a side view in gridTop.
 */
using Autodesk.Revit.DB;
using DevExpress.Xpf.Grid;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using ToolTip = System.Windows.Controls.ToolTip;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    /// PileCapRecognitionSettingForm.xaml 的交互逻辑
    /// </summary>
    public partial class PileCapRecognitionSettingForm : Window
    {
        private PileCapType currPegStageType;
        public PileCapRecognitionSettingForm(PileCapType pegStageType)
        {
            currPegStageType = pegStageType;
            // This must run before the swaps because it creates verticalViewPanel, sideViewPanel,
            // gridCenter and gridTop.
            InitializeComponent();
            // The enum value's name forms the file name, so a value named A loads "A.xaml" here
            // and "A_Side.xaml" below.
            LoadAndInsteadComponent(currPegStageType + ".xaml", verticalViewPanel, gridCenter);
            LoadAndInsteadComponent(currPegStageType + "_Side.xaml", sideViewPanel, gridTop);
        }

        /// <summary>
        /// Loads the and instead component.
        /// </summary>
        /// <param name="xamlFileName">Name of the XAML file.</param>
        /// <param name="oldComponent">The old component.</param>
        /// <param name="parent">The parent.</param>
        /// <returns>FrameworkElement.</returns>
        private FrameworkElement LoadAndInsteadComponent(string xamlFileName, FrameworkElement oldComponent, Panel parent)
        {
            if (string.IsNullOrEmpty(xamlFileName) || oldComponent == null || parent == null)
            {
                return null;
            }

            // The resource path becomes a relative pack URI such as
            // "/SollanixResource;component/Resources/A.xaml". A root that is not a StackPanel
            // makes content null.
            var content =
                Application.LoadComponent(new Uri(
                    System.IO.Path.Combine($"/SollanixResource;component/Resources/", xamlFileName),
                    UriKind.Relative)) as StackPanel;

            var name = oldComponent.Name;

            parent.Children.Remove(oldComponent);
            // Unregistering first lets the same name be registered for the new content without a
            // duplicate-name error.
            parent.UnregisterName(name);

            parent.Children.Add(content);
            parent.RegisterName(name, content);
            // Updating the field keeps later code pointing at the new panel. Any old component
            // other than sideViewPanel updates verticalViewPanel.
            if (oldComponent == sideViewPanel)
                sideViewPanel = content;
            else
                verticalViewPanel = content;
            return content;
        }
    }
}
