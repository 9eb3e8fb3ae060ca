/*
 * Runs column recognition through BaseListener's step loop. After the user picks column line and
 * label styles, ShowForm hands off to PickFinished, which turns the picks into category names and
 * asks the structure interface for column data from the drawing path. It then opens the
 * recognition dialog for either a plan or a column sheet, depending on the flag given to the
 * constructor.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Listener
{
    /// <summary>
    /// 柱-实例文件生成监听
    /// </summary>
    public class ColumnListener : BaseListener
    {
        /// <summary>
        /// True opens the plan dialog, false the column sheet dialog; it defaults to true.
        /// </summary>
        private bool isPlan;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ColumnListener(Autodesk.Revit.UI.UIApplication uiApplication, StepEnum lastStepEnum, bool isPlan=true) : base(uiApplication,
            lastStepEnum)
        {
            this.isPlan = isPlan;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetHint()
        {
            switch (Step)
            {
                case StepEnum.PickLine:
                    return "请选择柱线图层,完毕后单击右键";
                case StepEnum.PickLabel:
                    return "请选择柱标注,完毕后单击右键";
            }

            return string.Empty;
        }
        /// <summary>
        /// 创建柱实例文件 显示窗体
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ShowForm()
        {
            PickFinished();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void PickFinished()
        {
            // Any exception here is caught and dropped, so a failure ends the step with no dialog
            // and no message.
            try
            {
                var graphicsStyles = new List<GraphicsStyle>();
                graphicsStyles.AddRange(LineGraphicsStyles);
                graphicsStyles.AddRange(LabelGraphicsStyles);
                Helper.CadRecognitionHelper.ShowHiddenLayers(uiApplication, graphicsStyles);

                var lineGraphicNames = new List<string>();
                // Category names keep pick order and may repeat.
                foreach (var graphicsStyle in LineGraphicsStyles)
                {
                    lineGraphicNames.Add(graphicsStyle.GraphicsStyleCategory.Name);
                }

                var labelGraphicNames = new List<string>();
                foreach (var graphicsStyle in LabelGraphicsStyles)
                {
                    labelGraphicNames.Add(graphicsStyle.GraphicsStyleCategory.Name);
                }


                // The result is handed to the view model as is, with no null check here.
                var columnParams =
                    StructureAPI.DllInterface.CSharpToInstanceParam.GetColumnData(ModBIM.CivilModel
                        .Utils.InstanceBuilder._DwgFullPath, lineGraphicNames.ToArray(), labelGraphicNames.ToArray());
                if (isPlan)
                {
                    // The cast below expects the plan key to give a ColumnRecognitionViewModel;
                    // any other type yields null, Init is skipped and the dialog still opens.
                    var form = new View.CadRecognitionForm("Column",  uiApplication.ActiveUIDocument.Document, uiApplication);
                    var dataContext = form.DataContext as ViewModel.ColumnRecognitionViewModel;
                    dataContext?.Init(columnParams);
                    form.ShowDialog();
                }
                else
                {
                    // The sheet key pairs with ColumnRecognitionByColumnSheetViewModel; the same
                    // null-skip rule applies to the cast below.
                    var form = new View.CadRecognitionForm("ColumnSheet",  uiApplication.ActiveUIDocument.Document, uiApplication);
                    var dataContext = form.DataContext as ViewModel.ColumnRecognitionByColumnSheetViewModel;
                    dataContext?.Init(columnParams);
                    form.ShowDialog();
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
