/*
 * Drives one interactive air-duct recognition run inside Revit. The base listener advances Step,
 * and EachStepToDo reacts to each step by prompting the user to pick CAD lines. The PickLine step
 * fills LineGraphicsStyles and PointList, and the PickLabel step fills LabelGraphicsStyles. The
 * ShowForm step then hands the collected layer names and points to the recognition dialog, so the
 * form sees only what the earlier steps gathered.
 */
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Listener
{
    public class AirDuctListener : BaseListener
    {
        public AirDuctListener(UIApplication uiApplication, StepEnum lastStepEnum) : base(uiApplication, lastStepEnum)
        {
            PointList = new List<XYZ>();
        }

        /// <summary>
        /// Points collected during the PickLine step. They are replaced, not appended, each time
        /// that step runs, and are passed to the view model when the form opens.
        /// </summary>
        protected List<XYZ> PointList { get; set; }

        protected override string GetHint()
        {
            switch (Step)
            {
                case StepEnum.PickLine:
                    return "请选中任意风管中心线";
                case StepEnum.PickLabel:
                    return "请选择风管标注线（油管图纸需要区分标注的文字图层）";
                default:
                    return string.Empty;
            }
        }

        protected override void EachStepToDo()
        {
            StepEnum step = Step;
            switch (step)
            {
                case StepEnum.PickLine:
                    string hint = GetHint();
                    List<XYZ> pointList= new List<XYZ>();
                    // The selection helper fills the ref list with points as well as returning the
                    // picked styles. A fresh list for each pick means points from an earlier pick
                    // are dropped when PointList is reassigned.
                    LineGraphicsStyles.AddRange(CadRecognitionHelper.SelectCadLines(hint, uiApplication, ref pointList));
                    PointList = pointList;
                    break;
                case StepEnum.PickLabel:
                    string hint1 = GetHint();
                    LabelGraphicsStyles.AddRange(CadRecognitionHelper.SelectCadLines(hint1, uiApplication));
                    break;
                case StepEnum.ShowForm:
                    ShowForm();
                    break;
            }
        }

        protected override void ShowForm()
        {
            PickFinished();
        }

        private void PickFinished()
        {
            try
            {
                List<GraphicsStyle> list = new List<GraphicsStyle>();
                list.AddRange(LineGraphicsStyles);
                list.AddRange(LabelGraphicsStyles);
                // Line and label styles are merged so the layer helper receives every picked layer
                // in one call before the dialog is built.
                CadRecognitionHelper.ShowHiddenLayers(uiApplication, list);
                List<string> lines = new List<string>();
                foreach (var item in LineGraphicsStyles)
                {
                    lines.Add(item.GraphicsStyleCategory.Name);
                }
                List<string> labels = new List<string>();
                foreach (var item in LabelGraphicsStyles)
                {
                    labels.Add(item.GraphicsStyleCategory.Name);
                }
                CadRecognitionForm view = new CadRecognitionForm("Air Duct", uiApplication.ActiveUIDocument.Document, uiApplication);
                AirDuctRecogntionViewModel viewModel = view.DataContext as AirDuctRecogntionViewModel;
                // If the form's DataContext is not an AirDuctRecogntionViewModel, the cast yields
                // null and no data is passed, but the dialog still opens.
                viewModel?.InitShowData(lines, labels, PointList);
                // ShowDialog blocks until the form closes. Any exception raised anywhere in this
                // method is caught and discarded.
                view.ShowDialog();
            }
            catch (Exception)
            {
            }
        }
    }
}
