/*
 * Provides shared dialog behaviour for arranging elements along walls, leaving the actual
 * modelling to subclasses through ArrangementModeling and IsStartLayout. FormLoaded measures the
 * form's three grid rows, stores the middle rule row's height in OldRuleControlHeight and starts
 * with that row collapsed. RuleButtonClick then expands or collapses the row using the same stored
 * height. AllArrangementButtonClick asks IsStartLayout for permission, closes the form, fills
 * Walls with the document's walls whose function parameter reads 0, and only then calls
 * ArrangementModeling.
 */
using System.Collections.Generic;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.MEPModel.AppAddin.View;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    /// <summary>
    /// 按墙翻模排布的基类
    /// </summary>
    public class IntelligentArrangementByWallBaseViewModel : DevBaseViewModel
    {
        /// <summary>当前文档的持有者</summary>
        protected Document doc;

        /// <summary>UIApplication</summary>
        protected UIApplication uiApp;

        /// <summary>墙属性集合展示</summary>
        protected List<Wall> Walls;

        /// <summary>旧的规则控件的高度</summary>
        public double OldRuleControlHeight;

        /// <summary>窗口的高度</summary>
        private double _formHeight;

        /// <summary>标题名</summary>
        private string _titleName;

        /// <summary>窗口的高度</summary>
        public double FormHeight
        {
            get => _formHeight;
            set
            {
                if (_formHeight == value) return;
                _formHeight = value;
                RaisePropertyChanged(nameof(FormHeight));
            }
        }

        /// <summary>标题名</summary>
        public string TitleName
        {
            get => _titleName;
            set
            {
                if (string.Equals(_titleName, value)) return;
                _titleName = value;
                RaisePropertyChanged(nameof(TitleName));
            }
        }

        /// <summary>构造函数</summary>
        /// <param name="document"></param>
        /// <param name="uiApplication"></param>
        public IntelligentArrangementByWallBaseViewModel(Document document, UIApplication uiApplication)
        {
            uiApp = uiApplication;
            doc = document;
            // Walls is created empty here and refilled on each AllArrangementButtonClick, so
            // subclasses see an empty list before that.
            Walls = new List<Wall>();
        }

        /// <summary>排布建模</summary>
        public virtual void ArrangementModeling()
        {

        }  

        /// <summary>
        /// 是否开始排布
        /// </summary>
        /// <returns>是否排布成功</returns>
        public virtual bool IsStartLayout()
        {
            // Returning false from an override stops AllArrangementButtonClick before the form
            // closes.
            return true;
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void FormLoaded(object param)
        {
            if (param is IntelligentArrangementByWallForm form)
            {
                var topHeight = form.RootGrid.RowDefinitions[0].ActualHeight;
                OldRuleControlHeight = form.RootGrid.RowDefinitions[1].ActualHeight;
                var bottomRowHeight = form.RootGrid.RowDefinitions[2].ActualHeight;
                // FormHeight holds the full expanded content height. Example: rows of 100, 200 and
                // 50 give 350, the form is set to 380, then shrinks to 180 once the 200-high rule
                // row is hidden.
                FormHeight = topHeight + OldRuleControlHeight + bottomRowHeight;
                form.Height = FormHeight + 30;
                form.RuleGrid.Visibility = Visibility.Collapsed;
                form.Height -= OldRuleControlHeight;
                // A zero-height row gives the freed space back to the other rows; RuleButtonClick
                // restores it from OldRuleControlHeight.
                form.RootGrid.RowDefinitions[1].Height = new GridLength(0);
            }
        }

        /// <summary>规则按钮点击事件</summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void RuleButtonClick(object param)
        {
            if (param is IntelligentArrangementByWallForm form)
            {
                if (form.RuleGrid.Visibility == Visibility.Collapsed)
                {
                    form.RuleGrid.Visibility = Visibility.Visible;
                    form.Height += OldRuleControlHeight;
                    form.RootGrid.RowDefinitions[1].Height = new GridLength(OldRuleControlHeight);
                    // BtnUpRule shows while expanded and BtnDownRule while collapsed, so one
                    // toggle arrow is visible at a time.
                    form.BtnUpRule.Visibility = Visibility.Visible;
                    form.BtnDownRule.Visibility = Visibility.Hidden;
                }
                else
                {
                    form.RuleGrid.Visibility = Visibility.Collapsed;
                    // Re-reading the row's current pixel height before collapsing makes the amount
                    // subtracted from the form match what the row occupies, and the next expand
                    // restores that same amount.
                    OldRuleControlHeight = form.RootGrid.RowDefinitions[1].Height.Value;
                    form.Height -= OldRuleControlHeight;
                    form.RootGrid.RowDefinitions[1].Height = new GridLength(0);
                    form.BtnUpRule.Visibility = Visibility.Hidden;
                    form.BtnDownRule.Visibility = Visibility.Visible;
                }
            }

        }
        
        /// <summary>全部排布按钮点击事件</summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void AllArrangementButtonClick(object param)
        {

            // An override returning false leaves the form open and the Walls list untouched.
            if (!IsStartLayout()) return;
            (param as IntelligentArrangementByWallForm).Close();
            var elements = new FilteredElementCollector(doc).WherePasses(new ElementClassFilter(typeof(Wall))).ToElements();

            // Clearing first keeps walls from a previous run from being arranged twice.
            Walls.Clear();
            foreach (var element in elements)
            {
                if (element != null && (element is Wall))
                {
                    var wall = element as Wall;
                    var temp = wall.Get_ParameterAsInt(BuiltInParameter.WALL_FUNCTION_PARAM);
                    // Only walls whose WALL_FUNCTION_PARAM reads 0 are kept; walls with any other
                    // function value are skipped.
                    if (temp == 0) Walls.Add(wall);
                } 
            }

            // Runs after the form is closed and Walls is filled, so overrides can rely on the
            // collected walls.
            ArrangementModeling();
        }
    }
}
