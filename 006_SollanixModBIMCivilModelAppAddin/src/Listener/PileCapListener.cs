/*
 * Finishes the pile cap pick step. It reveals the picked layers, turns the picked styles into
 * layer names, and reads the current level. Those names and the level's elevation initialise the
 * pile cap recognition view model, and then the dialog opens. This step makes no reader call of
 * its own; it hands over only the names and the elevation.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using System;
using System.Collections.Generic;


namespace Sollanix.ModBIM.CivilModel.AppAddin.Listener
{
	/// <summary>
	/// 构件监听器
	/// </summary>
	public class PileCapListener : BaseListener
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="uiApplication"></param>
		/// <param name="lastStepEnum"></param>
		public PileCapListener(UIApplication uiApplication, StepEnum lastStepEnum) : base(uiApplication, lastStepEnum)
		{
		}

		/// <summary>
		/// 获取选择时的操作提示
		/// </summary>
		/// <returns></returns>
		protected override string GetHint()
		{
			// Hints follow the current pick step; any other step returns an empty string.
			switch (Step)
			{
				case StepEnum.PickLine:
					return "请拾取承台边线或直径标注线";
				case StepEnum.PickLabel:
					return "请拾取承台位置标注";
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
				List<GraphicsStyle> graphicsStyles = new List<GraphicsStyle>();
				graphicsStyles.AddRange(LineGraphicsStyles);
				graphicsStyles.AddRange(LabelGraphicsStyles);
				CadRecognitionHelper.ShowHiddenLayers(uiApplication, graphicsStyles);

				//承台线图层;
				List<string> structureLineLayers = new List<string>();
				//承台的标注线图层
				List<string> structureLabelLayers = new List<string>();
				foreach (GraphicsStyle dp in LineGraphicsStyles)
				{
					structureLineLayers.Add(dp.GraphicsStyleCategory.Name);
				}
				structureLabelLayers = new List<string>();
				foreach (GraphicsStyle mp in LabelGraphicsStyles)
				{
					structureLabelLayers.Add(mp.GraphicsStyleCategory.Name);
				}

				// The level may be null; the elevation then falls back to 0.0 in internal units.
				Level level = CadRecognitionHelper.GetCurrentLevel(uiApplication.ActiveUIDocument.Document);
				CadRecognitionForm cadRecognitionForm = new CadRecognitionForm("PileCap", uiApplication.ActiveUIDocument.Document, uiApplication);
				// If the form's data context is not this view model type, the dialog still opens,
				// but without the layer data.
				PileCapRecognitionViewModel pileViewModel = cadRecognitionForm.DataContext as PileCapRecognitionViewModel;
				if (pileViewModel != null)
				{
					pileViewModel.InitData(structureLineLayers.ToArray(), structureLabelLayers.ToArray(), level?.Elevation ?? 0.0);
				}
				// The dialog is modal, and every exception in this step is swallowed without
				// notice.
				cadRecognitionForm.ShowDialog();
			}
			catch (Exception)
			{
			}
		}

	}
}
