/*
 * Drives a step-by-step CAD pick for a fire sprinkler system in Revit, reading pipe lines, spray
 * layout lines, floor labels and pump inlet points from the linked drawing. EachStepToDo handles
 * whichever Step is current, and each right-click moves Step one stage forward until ShowForm. The
 * selected graphics styles, WaterInletPointTuple and SpreadPoint are shared state filled during
 * the picks. PickFinished then turns that state into layer-name and point arrays, passes them with
 * SystemSettingViewModel's settings to GetSprPipesAndSprsData, and shows the recognised systems in
 * a modal dialog.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Core;
using Gma.System.MouseKeyHook;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.API.DllInterface;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Sollanix.ModBIM.MEPModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Listener
{
    public class SpraySystemListener : BaseListener
    {
        #region 自动属性
        /// <summary>
        /// 喷淋泵补水管的取水点
        /// </summary>
        protected XYZ WaterInletPoint { get; set; }

        /// <summary>
        /// Each pair is a layer name and a point string in the form "x;y", which PickFinished
        /// splits at the first semicolon.
        /// </summary>
        protected List<Tuple<string, string>> WaterInletPointTuple { get; set; }

        /// <summary>
        /// Holds the first point returned by the spray-line pick, and PickFinished puts it ahead of
        /// the picked inlet points.
        /// </summary>
        protected XYZ SpreadPoint { get; set; }

        /// <summary>
        /// Must be assigned before ShowForm runs, because PickFinished reads its diameter table,
        /// danger level and merge settings; if it is null the exception is caught and shown as a
        /// message.
        /// </summary>
        public SpraySystemSettingViewModel SystemSettingViewModel { get; set; }
        #endregion

        public SpraySystemListener(UIApplication uiApplication, StepEnum lastStepEnum) : base(uiApplication, lastStepEnum)
        {
            // Starts as an empty list so that SelectCadPoint gets a list to build on and
            // PickFinished can loop over it even when no point was picked.
            WaterInletPointTuple = new List<Tuple<string, string>>();
        }

        #region 方法重写
        /// <summary>
        /// 获取识别时用户界面的操作提示
        /// </summary>
        /// <returns></returns>
        protected override string GetHint()
        {
            string hint;
            // ShowForm and any other step that is not a pick step get an empty hint.
            switch (Step)
            {
                case StepEnum.PickLine:
                    hint = "请选择管线局部";
                    break;
                case StepEnum.PickSpreadLine:
                    hint = "请选择喷淋布置局部";
                    break;
                case StepEnum.PickLabel:
                    hint = "请选择楼层信息局部";
                    break;
                case StepEnum.PickPoint:
                    hint = "请选择所有的喷淋补水泵坐标点（如无，则右键结束）";
                    break;
                default:
                    hint = string.Empty;
                    break;
            }
            return hint;
        }

        protected override void EachStepToDo()
        {
            switch (Step)
            {
                    
                case StepEnum.PickLine:              
                    string pickLineHint = GetHint();
                    // AddRange appends, so styles from every pass through this step build up
                    // instead of being replaced.
                    LineGraphicsStyles.AddRange(CadRecognitionHelper.SelectCadLines(pickLineHint, uiApplication));
                    break;

                case StepEnum.PickSpreadLine:
                    string pickSpreadHint = GetHint();
                    List<XYZ> points = new List<XYZ>();
                    SpeadLineGraphicsStyles.AddRange(CadRecognitionHelper.SelectCadLines(pickSpreadHint, uiApplication, ref points));
                    // Only the first returned point is kept, and a later pass through this step
                    // overwrites it.
                    SpreadPoint = points[0];
                    break;
                    
                case StepEnum.PickLabel:
                    string pickLabelHint = GetHint();
                    LabelGraphicsStyles.AddRange(CadRecognitionHelper.SelectCadLines(pickLabelHint, uiApplication));
                    break;

                case StepEnum.PickPoint:
                    //选择点时将所有需要隐藏的图层显示出来
                    ShowAllLayers();
                    //选择特殊点
                    var pointHint = GetHint();
                    // The current list is passed in, and the returned list replaces the field.
                    WaterInletPointTuple = CadRecognitionHelper.SelectCadPoint(WaterInletPointTuple, pointHint, uiApplication);
                    break;

                case StepEnum.ShowForm:
                    //结束循环选择CAD中的取数据
                    ShowForm();
                    break;
            }
        }

        protected override void GlobalHookMouseUpExt(object sender, MouseEventExtArgs e)
        {
            // The null-conditional makes a null event argument compare false, so only a real
            // right-click acts.
            if (e?.Button == MouseButtons.Right)
            {
                mouseRightClick.Clear();
                //发送Esc按键到Revit
                Press.PostEscToRevit();
                // A right-click moves PickLine to PickSpreadLine, then to PickLabel, then to
                // PickPoint, then to ShowForm.
                switch (Step)
                {
                    case StepEnum.PickLine:
                        Step = StepEnum.PickSpreadLine;
                        break;
                    case StepEnum.PickSpreadLine:
                        Step = StepEnum.PickLabel;
                        break;
                    case StepEnum.PickLabel:
                        Step = StepEnum.PickPoint;
                        break;
                    // PickPoint is the last pick step; a right-click while Step is ShowForm or any
                    // other value changes nothing.
                    case StepEnum.PickPoint:
                        Step = StepEnum.ShowForm;
                        break;
                }
            }
        }

        protected override void ShowForm()
        {
            PickFinished();
        }

        #endregion
        #region 私有方法
        /// <summary>
        /// 采集完所有CAD图中的信息后的操作
        /// </summary>
        private void PickFinished()
        {
            try
            {
                //所有图层需要先显示出来，以便获取相应的数据
                ShowAllLayers();

                // The three name lists come from each style's category name, in the order the
                // styles were picked.
                List<string> LineLayerNames = new List<string>();
                foreach (var item in LineGraphicsStyles)
                {
                    LineLayerNames.Add(item.GraphicsStyleCategory.Name);
                }
                List<string> SpreadLineLayerNames = new List<string>();
                foreach (var item in SpeadLineGraphicsStyles)
                {
                    SpreadLineLayerNames.Add(item.GraphicsStyleCategory.Name);
                }
                List<string> LabelLayerNames = new List<string>();
                foreach (var item in LabelGraphicsStyles)
                {
                    LabelLayerNames.Add(item.GraphicsStyleCategory.Name);
                }
                List<string> WaterInletPointLayerNames = new List<string>();
                List<XYZ> WaterInletPoints = new List<XYZ>();
                // When SpreadPoint is set, the point array has one more entry than the layer-name
                // array; for example, a spread point plus two picked points gives 3 points and 2
                // names.
                if (SpreadPoint != null)
                {
                    WaterInletPoints.Add(SpreadPoint);
                }
                foreach (var item in WaterInletPointTuple)
                {
                    WaterInletPointLayerNames.Add(item.Item1);
                    var tempString = item.Item2;
                    // For "12.5;30", IndexOf gives 4 and Length gives 7, so sub1 is "12.5" and
                    // sub2 is Substring(5, 2), "30"; a string with no ';' makes Substring(0, -1)
                    // throw, and the catch below reports it.
                    int strLen = tempString.IndexOf(";");
                    int strLen1 = tempString.Length;
                    string sub1 = tempString.Substring(0, strLen);
                    string sub2 = tempString.Substring(strLen + 1, (strLen1 - strLen - 1));

                    // Z is always 0, and float.Parse follows the current culture's number format.
                    XYZ tempPoint = new XYZ(float.Parse(sub1), float.Parse(sub2), 0);
                    WaterInletPoints.Add(tempPoint);
                }

                //获取一个管径下喷淋支管的最大个数
                Dictionary<int, int> PipeDiameterDic = new Dictionary<int, int>();
                // Dictionary.Add throws on a repeated PipeDiameter, which ends recognition through
                // the catch below.
                foreach (PipeDiameterReferenceItem item in SystemSettingViewModel.PipeDiameterReferenceList)
                {
                    PipeDiameterDic.Add(item.PipeDiameter, item.SpraySpreadMaxNum);
                }

                //获取选择的危险等级       
                int selectLevel = SystemSettingViewModel.DangerousLevelList.IndexOf(SystemSettingViewModel.DangerousLevel) + 1;

                // Passed by ref so that the native call can write a count back into it.
                int captionFailSprCount = 0;

                // The transform is written back into InstanceBuilder._DwgTrans as a ref argument.
                // The double-spray flag is the inverse of IsSprayNoDouble. The up-and-down flag is
                // true only when SpeadTypeName is exactly RecognitionConst.UpAndDownSpread.
                SprinklerSystem[] sprinklerSystemsArray = CSharpToInstanceParam.GetSprPipesAndSprsData(InstanceBuilder._DwgFullPath, LineLayerNames.ToArray(),
                    SpreadLineLayerNames.ToArray(), LabelLayerNames.ToArray(), WaterInletPointLayerNames.ToArray(), WaterInletPoints.ToArray(),
                    PipeDiameterDic, SystemSettingViewModel.MainPipeMaxMergeLen, SystemSettingViewModel.MaxMergeLen, (double)SystemSettingViewModel.PipeSepLength, selectLevel, (int)SystemSettingViewModel.SprayType,
                    SystemSettingViewModel.SpreadDiameter, !SystemSettingViewModel.IsSprayNoDouble, SystemSettingViewModel.SpeadTypeName.Equals(Const.RecognitionConst.UpAndDownSpread), ref InstanceBuilder._DwgTrans,
                    ref captionFailSprCount);


                
                // If DataContext is not a SpraySystemRecognitionViewModel, the as-cast gives null
                // and the dialog opens without InitData being called.
                CadRecognitionForm cad = new CadRecognitionForm("消防喷淋系统-识别结果集", uiApplication.ActiveUIDocument.Document, uiApplication);
                SpraySystemRecognitionViewModel viewModel = cad.DataContext as SpraySystemRecognitionViewModel;
                if (viewModel != null && sprinklerSystemsArray != null)
                {
                    viewModel.InitData(sprinklerSystemsArray, SystemSettingViewModel);
                }          
                // This call is modal, so PickFinished returns only after the dialog closes.
                cad.ShowDialog();
            }
            catch (Exception ex)
            {
                // Every failure above, including parse and duplicate-key errors, is shown to the
                // user as message text only and is not rethrown.
                DXMessageBox.Show(ex.Message);
            }    
            
        }

        /// <summary>
        /// 将所有属于区域类型的图层显示出来
        /// </summary>
        protected void ShowAllLayers()
        {
            // Only the line, spray-line and label styles are combined; layers from the picked
            // inlet points are not part of this list.
            List<GraphicsStyle> graphicsStyles = new List<GraphicsStyle>();
            graphicsStyles.AddRange(LineGraphicsStyles);
            graphicsStyles.AddRange(SpeadLineGraphicsStyles);
            graphicsStyles.AddRange(LabelGraphicsStyles);
            CadRecognitionHelper.ShowHiddenLayers(uiApplication, graphicsStyles);
        }
        #endregion
    }

}
