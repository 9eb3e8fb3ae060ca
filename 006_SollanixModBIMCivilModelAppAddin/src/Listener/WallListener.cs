/*
 * Finishes the wall pick step. The constructor copies the preset integer thicknesses into a list
 * of doubles. PickFinished reveals the picked layers, collects their names, and passes them with
 * the presets and the drawing path to the wall reader. The result fills the wall recognition view
 * model before the dialog opens. Unlike the other listeners, a failure in the reader or the dialog
 * shows the full exception text.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Core;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Windows;


namespace Sollanix.ModBIM.CivilModel.AppAddin.Listener
{
	/// <summary>
	/// 构件监听器
	/// </summary>
	public class WallListener : BaseListener
	{
		
		/// <summary>
		/// 预设的墙厚列表
		/// </summary>
		private List<double> presetWidthList;
		public WallListener(UIApplication uiApplication, StepEnum lastStepEnum, List<int> widthList):base(uiApplication,lastStepEnum)
		{
			// Each preset keeps its order and becomes a double, so [200, 240] becomes [200.0,
			// 240.0]. An empty list gives an empty list, and a null list throws here.
			presetWidthList = new List<double>();
			for (int i=0;i<widthList.Count;i++)
			{
				presetWidthList.Add(widthList[i]);
			}
		}

		/// <summary>
		/// 获取选择时的操作提示
		/// </summary>
		/// <returns></returns>
		protected override string GetHint()
		{
			// Hints follow the current pick step.
			switch (Step)
			{
				case StepEnum.PickLine:
					return "墙边线";
				case StepEnum.PickLabel:
					return "厚度标注";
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
			List<string> wallLineLayers = new List<string>();
			//墙的标注线图层
			List<string> wallLabelLayers = new List<string>();

			//选取线/选择标注图层 显示出来
			List<GraphicsStyle> graphicsStyles = new List<GraphicsStyle>();
			graphicsStyles.AddRange(LineGraphicsStyles);
			graphicsStyles.AddRange(LabelGraphicsStyles);
			// Revealing layers and collecting names sit outside the try, so an exception here
			// reaches the caller.
			CadRecognitionHelper.ShowHiddenLayers(uiApplication, graphicsStyles);

			foreach (GraphicsStyle dp in LineGraphicsStyles)
			{
				wallLineLayers.Add(dp.GraphicsStyleCategory.Name);
			}
			foreach (GraphicsStyle mp in LabelGraphicsStyles)
			{
				wallLabelLayers.Add(mp.GraphicsStyleCategory.Name);
			}


			try
			{
				//向非托管dll传网值
				WallsParam[] cadData = CSharpToInstanceParam.GetWallData(InstanceBuilder._DwgFullPath, wallLineLayers.ToArray(), wallLabelLayers.ToArray(), presetWidthList);
				CadRecognitionForm cadRecognitionForm = new CadRecognitionForm("Wall", uiApplication.ActiveUIDocument.Document, uiApplication);
				WallRecognitionViewModel viewModel = cadRecognitionForm.DataContext as WallRecognitionViewModel;
				if (viewModel != null)
				{
					viewModel.InitData(cadData);
				}
				cadRecognitionForm.ShowDialog();
			}
			catch (Exception e)
			{
				// The message includes the whole exception text, with its stack trace.
				DXMessageBox.Show("墙识别异常:" + e.ToString(), "提示");
			}

		}

	}
}
