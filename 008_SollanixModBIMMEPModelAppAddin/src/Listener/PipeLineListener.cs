/*
 * Runs the pipe-line recognition flow on the shared step sequence, using the base class's per-step
 * picking. It supplies prompts for the two pick steps. At the form step it passes the picked line
 * and label layer names to a CadRecognitionForm's view model and shows the form modally.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
using Button = System.Windows.Forms.Button;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Gma.System.MouseKeyHook;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Listener
{
  public class PipeLineListener:BaseListener
  {
    public PipeLineListener(UIApplication uiApplication, StepEnum lastStepEnum) : base(uiApplication, lastStepEnum)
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
      // Only the pick steps have a prompt; all other steps get an empty string.
      switch (Step)
      {
        case StepEnum.PickLine:
          return "fGNNdVyJ2";
        case StepEnum.PickLabel:
          return "|GNNdVyJ2";

        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// 显示Form7<br/>
    /// </summary>
    protected override void ShowForm()
    {
      
        // Unlike the bridge-frame flow, no points are collected or passed here.
        PickFinished();
    }

    /// <summary>
    /// 选择完成，显示识别窗体<br/>
    /// </summary>
    private void PickFinished()
    {
      // A failure anywhere in this block is caught and the step ends with nothing more done.
      try
      {
        List<GraphicsStyle> list = new List<GraphicsStyle>();
        list.AddRange(LineGraphicsStyles);
        list.AddRange(LabelGraphicsStyles);
        CadRecognitionHelper.ShowHiddenLayers(uiApplication, list);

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

        CadRecognitionForm form = new CadRecognitionForm("Ü氏orm7", this.uiApplication.ActiveUIDocument.Document, this.uiApplication);

        // The cast gives null if the form's DataContext is another type; the data is then skipped
        // but the form still opens.
        var viewModel = form.DataContext as PipeLineRecognitionViewModel;
        if (viewModel != null)
        {
          viewModel.InitShowData(lines, labels);
        }
        form.ShowDialog();
      }
      catch (Exception)
      {
        return;
      }
    }
    #endregion
  }
}
