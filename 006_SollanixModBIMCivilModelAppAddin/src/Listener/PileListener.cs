/*
 * Finishes the pile pick step. It reveals the picked layers and turns the picked styles into layer
 * names. The drawing path and those names go to the pile reader, and its result goes straight to
 * the pile recognition view model before the dialog opens. There is no file existence check here,
 * and all errors are swallowed.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;


namespace Sollanix.ModBIM.CivilModel.AppAddin.Listener
{
	/// <summary>
	/// 构件监听器
	/// </summary>
	public class PileListener : BaseListener
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="uiApplication"></param>
		/// <param name="lastStepEnum"></param>
		public PileListener(UIApplication uiApplication, StepEnum lastStepEnum) : base(uiApplication, lastStepEnum)
		{
		}

		/// <summary>
		/// 获取选择时的操作提示
		/// </summary>
		/// <returns></returns>
		protected override string GetHint()
		{
			// These hints are short labels naming what to pick at each step; other steps get an
			// empty string.
			switch (Step)
			{
				case StepEnum.PickLine:
					return "桩边线/桩直径";
				case StepEnum.PickLabel:
					return "桩编号";
				default:
					return string.Empty;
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
				//选取线/选择标注图层 显示出来
				System.Collections.Generic.List<GraphicsStyle> graphicsStyles = new System.Collections.Generic.List<GraphicsStyle>();
				graphicsStyles.AddRange(LineGraphicsStyles);
				graphicsStyles.AddRange(LabelGraphicsStyles);
				// Line and label styles are revealed together before the layer names are
				// collected.
				CadRecognitionHelper.ShowHiddenLayers(uiApplication, graphicsStyles);

				//桩长线图层;
				List<string> pileLineLayers = new List<string>();
				//桩的标注线图层
				List<string> pileLabelLayers = new List<string>();
				foreach (GraphicsStyle dp in LineGraphicsStyles)
				{
					pileLineLayers.Add(dp.GraphicsStyleCategory.Name);
				}
				pileLabelLayers = new List<string>();
				foreach (GraphicsStyle mp in LabelGraphicsStyles)
				{
					pileLabelLayers.Add(mp.GraphicsStyleCategory.Name);
				}
				//把数据传给dll识别
				var pilesParams = CSharpToInstanceParam.GetPileData(InstanceBuilder._DwgFullPath, pileLineLayers.ToArray(), pileLabelLayers.ToArray());
				CadRecognitionForm cadRecognitionForm = new CadRecognitionForm("Pile", uiApplication.ActiveUIDocument.Document, uiApplication);
				PileRecognitionViewModel pileViewModel = cadRecognitionForm.DataContext as PileRecognitionViewModel;
				
				if (pileViewModel != null)
				{
					// The reader's result is passed on as returned, with no check here.
					pileViewModel.InitShowData(pilesParams);
				}
				// The dialog is modal; any exception in the step ends it silently.
				cadRecognitionForm.ShowDialog();
			}
			catch (Exception)
			{
			}

		}
	}
}
