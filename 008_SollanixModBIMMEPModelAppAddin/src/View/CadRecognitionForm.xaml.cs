/*
 * Code-behind for the CAD recognition window, which shows one of four recognition panels chosen by
 * the recognitionType string. Each case creates its user control by full type name through
 * CreatUsercontrol. It then sets DataContext to a view model built from the document and
 * UIApplication, so the control's bindings read from that model.
 */
using System;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using System.Windows;
using Autodesk.Revit.UI;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    /// <summary>
    /// CAD识别界面窗口
    /// </summary>
    public partial class CadRecognitionForm
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public CadRecognitionForm(string recognitionType, Document doc, UIApplication uiApplication)
        {
            InitializeComponent();
            // Applied before the switch, so it also runs for an unknown type that leaves the
            // window empty.
            ShareFunctions.InitDialogBehavior(this);
            // Each recognition type pairs a control with its view model, under its own name and the
            // key its listener passes. An unknown type returns early with no content and no
            // DataContext.
            switch (recognitionType)
            {
                case "管线识别":
                case "Ü氏orm7":
                    DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.MEPModel.AppAddin.View.Control.PipeLineRecognitionControl");
                    DataContext = new PipeLineRecognitionViewModel(doc, uiApplication);
                    break;
                case "喷淋系统":
                case "消防喷淋系统-识别结果集":
                    DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.MEPModel.AppAddin.View.Control.SpraySystemRecognitionControl");
                    DataContext = new SpraySystemRecognitionViewModel(doc, uiApplication);
                    break;
                case "风管识别":
                case "Air Duct":
                    DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.MEPModel.AppAddin.View.Control.AirDuctRecogntionControl");
                    DataContext = new AirDuctRecogntionViewModel(doc, uiApplication);
                    break;
                case "桥架识别":
                case "羸GNNdVyJ":
                    DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.MEPModel.AppAddin.View.Control.BridgeFrameRecogntionControl");
                    DataContext = new BridgeFrameRecogntionViewModel(doc, uiApplication);
                    break;
                default:
                    return;
                
            }
            
        }

        /// <summary>
        /// 构建窗体控件
        /// </summary>
        /// <param name="ctrName"></param>
        /// <returns></returns>
        public object CreatUsercontrol(string ctrName)
        {
            // If the name does not resolve, null is returned and the window shows no panel, yet
            // the constructor still assigns the view model as DataContext.
            Type ctrType = Type.GetType(ctrName);
            if (ctrType != null)
            {
                return Activator.CreateInstance(ctrType);
            }

            return null;
        }
    }
}
