/*
 * Runs the axis recognition flow on the shared pick-line, pick-label, show-form step sequence. It
 * supplies the prompt for each pick step. At the form step it turns the picked CAD styles into
 * name lists, asks CSharpToInstanceParam.GetGridData for grid data from
 * InstanceBuilder._DwgFullPath, and opens a modal dialog over the result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Gma.System.MouseKeyHook;
using Sollanix.ModBIM.MEPModel.API.DllInterface;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Sollanix.ModBIM.MEPModel.Utils;
using Button = System.Windows.Forms.Button;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Listener
{
  public class AxisListener : BaseListener
  {
    public AxisListener(UIApplication uiApplication, StepEnum lastStepEnum) : base(uiApplication, lastStepEnum)
    {
    }

    #region overwrite old
    /// <summary>
    /// 生成提示<br/>
    /// 生成提示<br/>
    /// </summary>
    /// <returns>
    /// <para>Value is a system.string.</para>
    /// <para></para>
    /// <para>提示</para>
    /// <para></para>
    /// </returns>
    protected override string GetHint()
    {
      // Only the two pick steps have a prompt; the base class asks for one only in those steps, so
      // the empty default is never shown.
      switch (Step)
      {
        case StepEnum.PickLine:
          return "gMNNdVyJ2";
        case StepEnum.PickLabel:
          return "lGNNdVyJ2";

        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// 显示Form7<br/>
    /// </summary>
    protected override void ShowForm()
    {
      List<GraphicsStyle> list = new List<GraphicsStyle>();
      list.AddRange(LineGraphicsStyles);
      list.AddRange(LabelGraphicsStyles);
      CadRecognitionHelper.ShowHiddenLayers(uiApplication, list);

      // Each picked style contributes its category name, which for imported CAD geometry is its
      // layer name.
      List<String> lines = new List<string>();
      foreach (GraphicsStyle graphicsStyle in LineGraphicsStyles)
      {
        lines.Add(graphicsStyle.GraphicsStyleCategory.Name);
      }

      List<string> labels = new List<string>();
      foreach (GraphicsStyle graphicsStyle in LabelGraphicsStyles)
      {
        labels.Add(graphicsStyle.GraphicsStyleCategory.Name);
      }

      GridParam[] contents = CSharpToInstanceParam.GetGridData(InstanceBuilder._DwgFullPath, lines.ToArray(), labels.ToArray());
      // A null result ends the step with no dialog; EnterSelectionState still moves to EndStep
      // afterwards if ShowForm is the last step.
      if (contents == null)
      {
        return;
      }
      AxisRecognitionForm dialog = new AxisRecognitionForm();
      AxisRecognitionViewModel dataContext = new AxisRecognitionViewModel(uiApplication, contents);
      dialog.DataContext = dataContext;
      // ShowDialog blocks until the dialog closes, so the end-of-step check in EnterSelectionState
      // runs only after the user is done.
      dialog.ShowDialog();
    }
    #endregion
  }
}
