/*
 * Builds a single CAD recognition dialog for one kind of element. The recognitionType string
 * chooses a user control, which is created by reflection from its full type name and placed in
 * DataControl, and a matching view model built from the Revit document and UI application, which
 * becomes the DataContext. A string that matches no case leaves both the content and the
 * DataContext unset.
 */
using System;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    ///     Interaction logic for CadRecognitionForm.xaml
    /// </summary>
    public partial class CadRecognitionForm
    {
        public CadRecognitionForm(string recognitionType, Document doc, UIApplication uiApplication)
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
            // Each case has to pair a control with its own view model, because the control binds
            // through the window's DataContext.
            switch (recognitionType)
            {
                case "Column":
                    DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.ColumnRecognitionControl");
                    DataContext = new ColumnRecognitionViewModel(doc,uiApplication);
                    break;
                case "Wall":
                    DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.WallRecognitionControl");
                    DataContext = new WallRecognitionViewModel(doc, uiApplication);
                    break;
                case "Beam":
                    DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.BeamRecognitionControl");
                    DataContext = new BeamRecognitionViewModel(doc, uiApplication);
                    break;
                case "DoorWindows":
                    DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.DoorWindowsRecognitionControl");
                    DataContext = new DoorWindowRecognitionViewModel(doc, uiApplication);
                    break;
                case "Pile":
                    DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.PileRecognitionControl");
                    DataContext = new PileRecognitionViewModel(doc, uiApplication);
                    break;
                case "PileCap":
                    DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.PileCapRecognitionControl");
                    DataContext = new PileCapRecognitionViewModel(doc, uiApplication);
                    break;
                case "IndependentFoundation":
                    DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.IndependentFoundationControl");
                    DataContext = new IndependentFoundationViewModel(doc, uiApplication);
                    break;
                case "ColumnSheet":
                    DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control.ColumnRecognitionByColumnSheetControl");
                    DataContext = new ColumnRecognitionByColumnSheetViewModel(doc, uiApplication);
                    break;
            }
            

        }
        /// <summary>
        /// Returns null when the type name cannot be resolved, and then the dialog shows no
        /// content. Type.GetType with a name that has no assembly part searches only the calling
        /// assembly and the core library. Activator.CreateInstance needs a public parameterless
        /// constructor on the control.
        /// </summary>
        public object CreatUsercontrol(string ctrName)
        {
            Type ctrType = (Type.GetType(ctrName));//取得需要加载的控件类型
            if (ctrType != null)
            {
                return Activator.CreateInstance(ctrType);//创建UserControl对象
            }
            return null;
        }
    }
}
