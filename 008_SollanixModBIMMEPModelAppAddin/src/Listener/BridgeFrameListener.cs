/*
 * Runs the bridge-frame recognition flow on the shared step sequence. The line-pick step also
 * records the points returned by SelectCadLines. The form step passes the picked layer names and
 * those points to a CadRecognitionForm's view model, then shows the form modally.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Gma.System.MouseKeyHook;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Sollanix.ModBIM.MEPModel.Utils;
using Button = System.Windows.Forms.Button;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.AppAddin.View;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Listener
{
  public class BridgeFrameListener : BaseListener
  {
    public BridgeFrameListener(UIApplication uiApplication, StepEnum lastStepEnum) : base(uiApplication, lastStepEnum)
    {
    }

    /// <summary>
    /// 测量点<br/>
    /// 测量点<br/>
    /// </summary>
    /// <returns>
    /// <para>Value is a of Autodesk.Revit.DB.XYZ.</para>
    /// <para>系统集合</para>
    /// <para></para>
    /// </returns>
    protected List<XYZ> PointList { get; set; }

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
      // Only the two pick steps have a prompt; every other step gets an empty string.
      switch (Step)
      {
        case StepEnum.PickLine:
          return "1GNNdVyJ2";
        case StepEnum.PickLabel:
          return "2GNNdVyJ2";
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// 每步要做的事<br/>
    /// </summary>
    protected override void EachStepToDo()
    {
      // Differs from the base steps only in capturing points during PickLine; PickLabel and
      // ShowForm do the same as in the base class.
      switch (Step)
      {
        case StepEnum.PickLine:
          var hint = GetHint();
          var points = new List<XYZ>();
          LineGraphicsStyles.AddRange(CadRecognitionHelper.SelectCadLines(hint, uiApplication, ref points));
          // PointList is replaced, not appended, on each run of this step, so it holds only the
          // latest run's points, and it stays null if PickLine never ran.
          PointList = points;
          break;
        case StepEnum.PickLabel:
          var hint1 = GetHint();
          LabelGraphicsStyles.AddRange(CadRecognitionHelper.SelectCadLines(hint1, uiApplication));
          break;
        case StepEnum.ShowForm:
          ShowForm();//显示FORM
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// 显示Form1<br/>
    /// </summary>
    protected override void ShowForm()
    {
     
        // The form step's work is all in PickFinished.
        PickFinished();
    }

    /// <summary>
    /// 选择完成，显示识别窗体<br/>
    /// </summary>
    private void PickFinished()
    {
      // Any exception while building or showing the form is caught and the method returns quietly,
      // so the step still completes and the end check still runs.
      try
      {
        List<GraphicsStyle> list = new List<GraphicsStyle>();
        list.AddRange(LineGraphicsStyles);
        list.AddRange(LabelGraphicsStyles);
        CadRecognitionHelper.ShowHiddenLayers(uiApplication, list);

        List<String> lines = new List<string>();
        foreach (GraphicsStyle graphicsStyle in LineGraphicsStyles)
        {
          // Category name per picked style, which for imported CAD geometry is its layer name.
          lines.Add(graphicsStyle.GraphicsStyleCategory.Name);
        }

        List<string> labels = new List<string>();
        foreach (GraphicsStyle graphicsStyle in LabelGraphicsStyles)
        {
          labels.Add(graphicsStyle.GraphicsStyleCategory.Name);
        }
        CadRecognitionForm form = new CadRecognitionForm("羸GNNdVyJ", this.uiApplication.ActiveUIDocument.Document, this.uiApplication);
        var viewModel = form.DataContext as BridgeFrameRecogntionViewModel;
        // InitShowData runs only when the form's DataContext is a BridgeFrameRecogntionViewModel;
        // otherwise the form still opens, without this data.
        if (viewModel != null)
        {
          viewModel.InitShowData(lines, labels,PointList);
        }

        // ShowDialog blocks until the user closes the form.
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
