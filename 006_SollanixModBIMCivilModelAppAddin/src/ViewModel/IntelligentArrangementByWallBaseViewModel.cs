/*
 * Shared view model for wall-based arrangement dialogs: it sizes and toggles the form's
 * collapsible rule panel, gathers walls from the whole document or from a user pick, and hands
 * them to a subclass. Both arrangement buttons follow the same order: ask IsStartLayout, close the
 * form, refill the shared Walls list with walls whose structural flag reads 0, then call the
 * virtual ArrangementModeling. FormLoaded must run before RuleButtonClick, because the toggle
 * reuses the middle-row height that FormLoaded records.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using System.Windows;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public class IntelligentArrangementByWallBaseViewModel : DevBaseViewModel
    {
        /// <summary>
        /// Document and UI application given at construction; subclasses use them to open
        /// transactions and to reach the active selection.
        /// </summary>
        protected Document doc;
        protected UIApplication uiApp;
        /// <summary>
        /// Walls chosen for the current run. Each arrangement button clears and refills this list
        /// before ArrangementModeling reads it, so walls from an earlier run never carry over.
        /// </summary>
        protected List<Wall> Walls;

        private double formHeight;
        public double FormHeight
        {
            get => formHeight;
            set
            {
                // Notifies only on a real change, so assigning the same height raises no event.
                if (formHeight == value) { return; }
                formHeight = value;
                RaisePropertyChanged(nameof(FormHeight));
            }
        }

        /// <summary>
        /// Height of the middle (rule) row. FormLoaded records it, and it is recorded again each
        /// time the panel collapses; expanding adds it back to the window height. It stays 0 if
        /// FormLoaded never ran, so expanding would then add nothing.
        /// </summary>
        public double OldRuleControlHeight;

        private string titleName;
        public string TitleName
        {
            get => titleName;
            set
            {
                if (string.Equals(titleName, value, StringComparison.Ordinal)) { return; }
                titleName = value;
                RaisePropertyChanged(nameof(TitleName));
            }
        }

        public IntelligentArrangementByWallBaseViewModel(Document document, UIApplication uiApplication)
        {
            uiApp = uiApplication;
            doc = document;
            Walls = new List<Wall>();
        }
        /// <summary>
        /// Hook called after Walls is filled; it is empty here, so the base class alone builds
        /// nothing.
        /// </summary>
        public virtual void ArrangementModeling()
        {

        }
        /// <summary>
        /// Gate checked before the form closes; returning false leaves the dialog open and skips
        /// wall collection.
        /// </summary>
        public virtual bool IsStartLayout()
        {
            return true;
        }
        #region 公共的事件响应
        ///窗体加载事件
        [Command]
        public void FormLoaded(object param)
        {
            var ruleView = param as IntelligentArrangementByWallForm;
            if (ruleView != null)
            {
                // Row heights are summed, e.g. rows 100, 250 and 60 give FormHeight 410 and a
                // window of 440; collapsing the 250 row then leaves 190.
                var rowref1Height = ruleView.RootGrid.RowDefinitions[0].ActualHeight;
                OldRuleControlHeight = ruleView.RootGrid.RowDefinitions[1].ActualHeight;
                var rowref3Height = ruleView.RootGrid.RowDefinitions[2].ActualHeight;
                FormHeight = rowref1Height + OldRuleControlHeight + rowref3Height;
                ruleView.Height = FormHeight + 30;
                // The form therefore opens with the rule panel hidden and its row at zero height,
                // while OldRuleControlHeight keeps the size to restore.
                ruleView.RuleGrid.Visibility = Visibility.Collapsed;
                ruleView.Height = ruleView.Height - OldRuleControlHeight;
                ruleView.RootGrid.RowDefinitions[1].Height = new GridLength(0);
            }
        }
        //规程手册按钮事件
        [Command]
        public void RuleButtonClick(object param)
        {
            var ruleView = param as IntelligentArrangementByWallForm;
            if (ruleView != null)
            {
                // The visibility of RuleGrid is the only state that decides which way to toggle;
                // the up and down buttons are swapped to match.
                if (ruleView.RuleGrid.Visibility == Visibility.Collapsed)
                {
                    ruleView.RuleGrid.Visibility = Visibility.Visible;
                    ruleView.Height = ruleView.Height + OldRuleControlHeight;
                    ruleView.RootGrid.RowDefinitions[1].Height = new GridLength(OldRuleControlHeight);
                    ruleView.BtnUpRule.Visibility = Visibility.Visible;
                    ruleView.BtnDownRule.Visibility = Visibility.Hidden;
                }
                else
                {
                    ruleView.RuleGrid.Visibility = Visibility.Collapsed;
                    // Reads the row height back before shrinking, so the amount removed matches
                    // the amount added when the panel was expanded.
                    OldRuleControlHeight = ruleView.RootGrid.RowDefinitions[1].Height.Value;
                    ruleView.Height = ruleView.Height - OldRuleControlHeight;
                    ruleView.RootGrid.RowDefinitions[1].Height = new GridLength(0.0);
                    ruleView.BtnUpRule.Visibility = Visibility.Hidden;
                    ruleView.BtnDownRule.Visibility = Visibility.Visible;
                }
            }
        }

        //全部布置按钮
        [Command]
        public void AllArrangementButtonClick(object param)
        {
            if (!IsStartLayout())
            {
                return;
            }
            (param as IntelligentArrangementByWallForm).Close();

            // ElementClassFilter on Wall yields wall instances from the whole document, not wall
            // types.
            var wallColl = new FilteredElementCollector(doc).WherePasses(new ElementClassFilter(typeof(Wall))).ToElements();
            Walls.Clear();
            foreach (var element in wallColl)
            {
                if (element != null && element is Wall)
                {
                    var wall = element as Wall;
                    // Keeps only walls whose WALL_STRUCTURAL_SIGNIFICANT value reads 0, so walls
                    // marked structural are left out.
                    if (RevitParameterOperator.Get_ParameterAsInt(wall, BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT) == 0)
                    {
                        Walls.Add(wall);
                    }
                }
            }
            ArrangementModeling();
        }

        //选中布置按钮
        [Command]
        public void SelectArrangementButtonClick(object param)
        {
            if (!IsStartLayout())
            {
                return;
            }
            (param as IntelligentArrangementByWallForm).Close();
            // A cancelled pick runs no arrangement; the form is already closed by then.
            IList<Reference> refers;
            try
            {
                // The selection filter limits the pick to Wall elements; pressing Esc throws
                // OperationCanceledException, which is caught below.
                refers = uiApp.ActiveUIDocument.Selection.PickObjects(Autodesk.Revit.UI.Selection.ObjectType.Element, SelFilter.GetElementFilter(typeof(Wall)), "请选择梁或墙");
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return;
            }
            Walls.Clear();
            foreach (var refer in refers)
            {
                if (refer != null)
                {
                    // References are resolved against doc; the type and structural checks repeat
                    // those of the all-walls path, so both paths give ArrangementModeling the same
                    // kind of list.
                    var element = doc.GetElement(refer);
                    if (element is Wall)
                    {
                        var wall = element as Wall;
                        if (RevitParameterOperator.Get_ParameterAsInt(wall, BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT) == 0)
                        {
                            Walls.Add(wall);
                        }
                    }
                }
            }
            ArrangementModeling();
        }
        #endregion
    }
}
