/*
 * Runs grid-axis recognition on top of BaseListener's step loop. During the picking steps, the
 * base class collects the line and label graphics styles the user picks, prompted by GetHint. At
 * the form step, ShowForm turns those styles into category names and asks the structure interface
 * for grid data from the drawing path held by InstanceBuilder. It then opens the recognition
 * dialog with that data.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;
namespace Sollanix.ModBIM.CivilModel.AppAddin.Listener
{
    /// <summary>
    /// 轴网识别监听
    /// </summary>
    public class AxisListener:BaseListener
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AxisListener(Autodesk.Revit.UI.UIApplication uiApplication, StepEnum lastStepEnum) : base(uiApplication,
            lastStepEnum)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override string GetHint()
        {
            // Only the two picking steps have a prompt; every other step gets an empty string.
            switch (Step)
            {
                case StepEnum.PickLine:
                    return "请选择轴网图层,完毕后单击右键";
                case StepEnum.PickLabel:
                    return "请选择轴网标注,完毕后单击右键";

            }

            return string.Empty;
        }
        /// <summary>
        /// 轴网识别 显示窗体
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ShowForm()
        {
            var graphicsStyles = new List<GraphicsStyle>();
            graphicsStyles.AddRange(LineGraphicsStyles);
            graphicsStyles.AddRange(LabelGraphicsStyles);
            // Both picked sets go to the layer helper before their names are read.
            Helper.CadRecognitionHelper.ShowHiddenLayers(uiApplication, graphicsStyles);
            var gridLineGraphicNames = new List<string>();
            // Names are collected in pick order without removing duplicates, so a style picked
            // twice is sent twice.
            foreach (GraphicsStyle graphicsStyle in LineGraphicsStyles)
            {
                gridLineGraphicNames.Add(graphicsStyle.GraphicsStyleCategory.Name);
            }

            var gridLabelGraphicNames = new List<string>();
            foreach (GraphicsStyle graphicsStyle in LabelGraphicsStyles)
            {
                gridLabelGraphicNames.Add(graphicsStyle.GraphicsStyleCategory.Name);
            }

            var gridParams = ModBIM.CivilModel.StructureAPI.DllInterface.CSharpToInstanceParam
                .GetGridData(ModBIM.CivilModel.Utils.InstanceBuilder._DwgFullPath, gridLineGraphicNames.ToArray(), gridLabelGraphicNames.ToArray());
            // When no grid data comes back, no dialog opens.
            if (gridParams != null)
            {
                var gridChangeForm = new View.AxisRecognitionForm()
                    { DataContext = new ViewModel.AxisRecognitionViewModel(uiApplication, gridParams) };
                gridChangeForm.ShowDialog();
            }

        }
    }
}
