/*
 * Finishes the beam pick step. It reveals the layers behind the picked line and label styles and
 * turns those styles into layer names. If the imported drawing file still exists, it decides a
 * search range and opens the beam recognition dialog with the names and that range. The range
 * depends on whether columns already stand in the drawing's plan extent within 1001 mm below the
 * current level. The drawing path and import instance come from static state on InstanceBuilder.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface;
using Sollanix.ModBIM.CivilModel.Utils;

using System;


namespace Sollanix.ModBIM.CivilModel.AppAddin.Listener
{
	/// <summary>
	/// 构件监听器
	/// </summary>
	public class BeamListener : BaseListener
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="uiApplication"></param>
		/// <param name="lastStepEnum"></param>
		public BeamListener(UIApplication uiApplication, StepEnum lastStepEnum) : base(uiApplication, lastStepEnum)
		{
		}


		/// <summary>
		/// 获取选择时的操作提示
		/// </summary>
		/// <returns></returns>
		protected override string GetHint()
		{
			// The hint shown while picking follows the current step; any other step gets an empty
			// hint.
			switch (Step)
			{
				case StepEnum.PickLine:
					return "请拾取梁边线";
				case StepEnum.PickLabel:
					return "请拾取梁尺寸标注";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// 构件识别窗口
		/// </summary>
		protected override void ShowForm()
		{
			//梁线图层;
			System.Collections.Generic.List<string> beamLineLayers = new System.Collections.Generic.List<string>();
			//梁的标注线图层
			System.Collections.Generic.List<string> beamLabelLayers = new System.Collections.Generic.List<string>();
            //选取线/选择标注图层 显示出来
            System.Collections.Generic.List<GraphicsStyle> graphicsStyles = new System.Collections.Generic.List<GraphicsStyle>(); ;
            // Line styles go in first, then label styles, and both sets of layers are made visible
            // together.
            graphicsStyles.AddRange(LineGraphicsStyles);
            graphicsStyles.AddRange(LabelGraphicsStyles);
            CadRecognitionHelper.ShowHiddenLayers(uiApplication, graphicsStyles);
			//选取该梁属于的高度范围
			SearchType searchType;
			
			foreach (GraphicsStyle dp in LineGraphicsStyles)
			{
				beamLineLayers.Add(dp.GraphicsStyleCategory.Name);
			}
			foreach (GraphicsStyle mp in LabelGraphicsStyles)
			{
				beamLabelLayers.Add(mp.GraphicsStyleCategory.Name);
			}
			// The layers are revealed before this check, so they stay visible even when the
			// missing file ends the step here.
			if (!System.IO.File.Exists(InstanceBuilder._DwgFullPath))
			{
				DllDataToCSharp.ShowNoFileInfo();
				return;
			}
			
			 // This runs only once the drawing file is known to exist.
			 searchType = GetSearchType();
			try
			{
				CadRecognitionForm cadRecognitionForm = new CadRecognitionForm("Beam", uiApplication.ActiveUIDocument.Document, uiApplication);
				BeamRecognitionViewModel viewModel = cadRecognitionForm.DataContext as BeamRecognitionViewModel;
				if (viewModel != null)
				{
					viewModel.InitData(beamLineLayers.ToArray(), beamLabelLayers.ToArray(), searchType);
				}
				// The dialog is modal. Any exception from building or showing it is swallowed
				// silently.
				cadRecognitionForm.ShowDialog();
			}
			catch (Exception)
			{
			}


		}


		/// <summary>
		/// 现在当前层和上一层之间的线
		/// </summary>
		/// <returns></returns>
		private SearchType GetSearchType()
		{
			// This stays the result when there is no valid import, no column is found, or any step
			// throws.
			SearchType searchType = SearchType.SearchNothing;
			try
			{                

				//取当前层的标高值
				double currentLevel = LevelTool.GetCurrentLevel(uiApplication.ActiveUIDocument.Document).Elevation;
				// 1001 mm is converted to Revit internal units and sets how far below the current
				// level the search reaches.
				double maxHeight =MathTool.mmToRevit(1001);
				if (InstanceBuilder._DwgImportInstance!=null&&InstanceBuilder._DwgImportInstance.IsValidObject)
				{
					// The box is taken in the active view. If it is null, reading Min throws, and
					// the catch returns SearchNothing.
					var cadBoundingBox = InstanceBuilder._DwgImportInstance.get_BoundingBox(uiApplication.ActiveUIDocument.Document.ActiveView);
					XYZ cadMinPoint = cadBoundingBox.Min;
					XYZ cadMaxPoint = cadBoundingBox.Max;

					//查找当前标高以下范围内的柱
					XYZ boundMin = new XYZ(cadMinPoint.X, cadMinPoint.Y, currentLevel - maxHeight);
					// The search box keeps the drawing's plan extent and spans from 1001 mm below
					// the level up to the level. For a level at 3000 mm, it covers heights 1999 to
					// 3000 mm.
					XYZ boundMax = new XYZ(cadMaxPoint.X, cadMaxPoint.Y, currentLevel);
					Outline outline = new Outline(boundMin, boundMax);
					BoundingBoxIntersectsFilter filter = new BoundingBoxIntersectsFilter(outline);
					FilteredElementCollector collector = new FilteredElementCollector(uiApplication.ActiveUIDocument.Document);
					// Structural and architectural columns are both accepted.
					LogicalOrFilter filter1 = new LogicalOrFilter(new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns),
								new ElementCategoryFilter(BuiltInCategory.OST_Columns));
					//结果 结构柱+建筑柱
					collector.WherePasses(filter1);
					// OfClass keeps only placed family instances of those categories.
					collector.OfClass(typeof(FamilyInstance));
					//结果 结构柱+建筑柱+BB框内物体
					collector.WherePasses(filter);
					// A single column inside the box is enough to widen the search to the range
					// between the current and previous level.
					if (collector.ToElements().Count > 0)
					{
						searchType = SearchType.SearchCurrentToLastLevel;
					}
				}
			}
			catch (Exception)
			{
			}
			return searchType;
		}
	}
}
