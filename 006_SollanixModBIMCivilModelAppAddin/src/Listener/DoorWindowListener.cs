/*
 * Finishes the door and window pick step. It reveals the picked layers, collects their names, and
 * gathers the curves and thicknesses of walls already drawn. It sends these, with the drawing path
 * and transform, to the door and window reader. The reader's result goes to the recognition view
 * model before the dialog opens. With no walls, the step stops with a message.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Core;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Listener
{
	public class DoorWindowListener : BaseListener
	{
		public DoorWindowListener(UIApplication uiApplication, StepEnum lastStepEnum) : base(uiApplication, lastStepEnum)
		{
		}


		/// <summary>
		/// 获取选择时的操作提示
		/// </summary>
		/// <returns></returns>
		protected override string GetHint()
		{
			// Hints follow the current pick step; other steps show nothing.
			switch (Step)
			{
				case StepEnum.PickLine:
					return "请拾取门窗边线";
				case StepEnum.PickLabel:
					return "请拾取门窗赋值标注";
				default:
					return string.Empty;
			}
		}

		protected override void ShowForm()
		{
			// There is no drawing-file existence check in this step, unlike the beam step.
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

				//门窗线图层;
				List<string> doorWindowLineLayers = new List<string>();
				//门窗的标注线图层
				List<string> doorWindowLabelLayers = new List<string>();
				foreach (GraphicsStyle dp in LineGraphicsStyles)
				{
					doorWindowLineLayers.Add(dp.GraphicsStyleCategory.Name);
				}
				doorWindowLabelLayers = new List<string>();
				foreach (GraphicsStyle mp in LabelGraphicsStyles)
				{
					doorWindowLabelLayers.Add(mp.GraphicsStyleCategory.Name);
				}


				DoorWindowsParam[] cadData = null;
				//查找相关墙体的边线及厚度
				CadRecognitionHelper.FindRelationWallInfo(uiApplication, out List<Curve> panelWallCurves, out List<double> widthList, SearchType.SearchNothing);
				// A null list and an empty list both stop here with a message, and no dialog
				// opens.
				if (panelWallCurves != null && panelWallCurves.Count > 0)
				{
					//向dll提交数据,
					cadData = CSharpToInstanceParam.GetWinDoorData(InstanceBuilder._DwgFullPath, doorWindowLineLayers.ToArray(), doorWindowLabelLayers.ToArray(), panelWallCurves, widthList, InstanceBuilder._DwgTrans, false);
				}
				else
				{
					DXMessageBox.Show("未绘制墙!", "信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
					return;
				}



				// The form opens only after wall curves were found; cadData is still null when the drawing
				// file is missing or the reader fails.
				CadRecognitionForm cadRecognitionForm = new CadRecognitionForm("DoorWindows", uiApplication.ActiveUIDocument.Document, uiApplication);
				DoorWindowRecognitionViewModel viewModel = cadRecognitionForm.DataContext as DoorWindowRecognitionViewModel;
				if (viewModel != null)
				{
					//传递给视图模型
					viewModel.Init(cadData);
				}
				// The dialog is modal. Exceptions anywhere in this step, including from the
				// message box, are swallowed.
				cadRecognitionForm.ShowDialog();
			}
			catch (Exception)
			{
			}

		}
	}
}
