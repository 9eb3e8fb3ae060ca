/*
 * Runs isolated-foundation recognition through BaseListener's step loop. After the line and label
 * styles are picked, ShowForm calls PickFinished, which gathers the styles' category names and the
 * current level and hands them to the foundation dialog's view model. Unlike the column listener
 * it does not query the structure interface itself; the names and elevation go straight to
 * InitData.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Listener
{
    /// <summary>
    /// 独基识别监听
    /// </summary>
    public class IndependentFoundationListener : BaseListener
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IndependentFoundationListener(Autodesk.Revit.UI.UIApplication uiApplication, StepEnum lastStepEnum) : base(uiApplication,
            lastStepEnum)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetHint()
        {
            switch (Step)
            {
                case StepEnum.PickLine:
                    return "请选择独基线图层,完毕后单击右键";
                case StepEnum.PickLabel:
                    return "请选择独基标注,完毕后单击右键";
            }

            return string.Empty;
        }

        /// <summary>
        /// 显示窗体
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ShowForm()
        {
            PickFinished();
        }

        /// <summary>
        /// 完成后的操作 弹出窗体
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void PickFinished()
        {
            // Exceptions are caught and discarded, so a failure leaves no dialog and no message.
            try
            {
                var graphicsStyles = new List<GraphicsStyle>();
                graphicsStyles.AddRange(LineGraphicsStyles);
                graphicsStyles.AddRange(LabelGraphicsStyles);
                Helper.CadRecognitionHelper.ShowHiddenLayers(uiApplication, graphicsStyles);

                // Category names keep pick order and may repeat.
                var lineGraphicNames = new List<string>();
                foreach (var graphicsStyle in LineGraphicsStyles)
                {
                    lineGraphicNames.Add(graphicsStyle.GraphicsStyleCategory.Name);
                }

                var labelGraphicNames = new List<string>();
                foreach (var graphicsStyle in LabelGraphicsStyles)
                {
                    labelGraphicNames.Add(graphicsStyle.GraphicsStyleCategory.Name);
                }

                var currentLevel = Helper.CadRecognitionHelper.GetCurrentLevel(uiApplication.ActiveUIDocument.Document);
                var form = new View.CadRecognitionForm("IndependentFoundation",  uiApplication.ActiveUIDocument.Document, uiApplication);
                var dataContext = form.DataContext as ViewModel.IndependentFoundationViewModel;
                // Without a current level the elevation falls back to 0; if the DataContext is not
                // an IndependentFoundationViewModel, InitData is skipped but the dialog still
                // opens.
                dataContext?.InitData(lineGraphicNames.ToArray(), labelGraphicNames.ToArray(), currentLevel?.Elevation??0);
                form.ShowDialog();
            }
            catch (System.Exception)
            {
            }
        }
    }
}
