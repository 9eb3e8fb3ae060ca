/*
 * Builds the wall-based automatic arrangement dialog. The constructor compares the arrangement
 * type with three looked-up strings. On a match it fills the two content hosts with user controls
 * created by type name, and sets a view model as the window's DataContext. When the window loads,
 * a view model of the expected base type receives the window through FormLoaded. An unmatched type
 * leaves both hosts and the DataContext untouched by code.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.AutoCreation;
using ProtectedStrings=btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    /// 按墙体智能布置
    /// </summary>
    public partial class IntelligentArrangementByWallForm : Window
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntelligentArrangementByWallForm(string arrangementType,Document doc, UIApplication uiApplication)
        {
            InitializeComponent();

            ShareFunctions.InitDialogBehavior(this);

            // Column branch: both user controls get the object returned by
            // CColumnConfigData.Instance(), while the window itself binds to the column view model
            // set below.
            if (arrangementType == ProtectedStrings.ol99ukmDA(4154))
            {
                ModelSettingControl.Content = CreatUsercontrol(
                    "Sollanix.ModBIM.CivilModel.AppAddin.View.Control.StructuralColumnAutoCreaterDataControl");
                // CreatUsercontrol returns null when the type cannot be resolved, so the cast and
                // null check skip the DataContext instead of throwing.
                UserControl settingUc = ModelSettingControl.Content as UserControl;
                if(settingUc !=null)
                    settingUc.DataContext = CColumnConfigData.Instance();

                RuleControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.StructuralColumnAutoCreaterRuleControl");
                UserControl ruleUc = RuleControl.Content as UserControl;
                if (ruleUc != null)
                    ruleUc.DataContext = CColumnConfigData.Instance();

                DataContext = new StructuralColumnAutoCreaterViewModel(doc, uiApplication);
            }
            else if (arrangementType == ProtectedStrings.ol99ukmDA(4164))
            {
                // No DataContext is set on these controls, so through WPF DataContext inheritance
                // they take the window's RingBeamViewModel.
                ModelSettingControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.RingBeamTypeControl");
                RuleControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.RingBeamRuleControl");
                DataContext = new RingBeamViewModel(doc, uiApplication);
            }
            else if (arrangementType == ProtectedStrings.ol99ukmDA(4172))
            {
                // The data control inherits the LintelAutoCreaterViewModel from the window; only
                // the rule control is bound to LintelSettingData.Instance().
                ModelSettingControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.LintelAutoCreaterDataControl");
                RuleControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.LintelAutoCreaterRuleControl");
                var ruleUc = RuleControl.Content as UserControl;
                if (ruleUc != null)
                    ruleUc.DataContext = LintelSettingData.Instance();


                DataContext = new LintelAutoCreaterViewModel(doc, uiApplication);
            }
        }

        /// <summary>
        /// 窗体载入后由视图模型收起规则区
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as IntelligentArrangementByWallBaseViewModel)?.FormLoaded(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object CreatUsercontrol(string ctrName)
        {
            // With a namespace-qualified name and no assembly name, Type.GetType only resolves
            // types in the calling assembly or the core library, and returns null rather than
            // throwing when none is found.
            Type type = System.Type.GetType(ctrName);
            // Activator.CreateInstance needs a public parameterless constructor; the instance is
            // returned as object for direct use as ContentControl content.
            if (type != null)
                return Activator.CreateInstance(type);
            else
                return null;
        }
    }
}
