/*
 * Code-behind for a window that is built from its markup and then given the toolkit's shared
 * dialog behavior. It can also create an object at runtime from a type name given as a string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.API;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Autodesk.Revit.DB.Plumbing; 

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    public partial class IntelligentArrangementByWallForm : Window
    {
        public IntelligentArrangementByWallForm(string arrangementType, Document doc, Autodesk.Revit.UI.UIApplication uiApplication)
        {
            InitializeComponent();

            Sollanix.QUAMEVIK.ToolKit.Utils.Common.ShareFunctions.InitDialogBehavior(this);
        }

        public object CreatUsercontrol(string ctrName)        //此方法传入类命名空间及类名，如果创建类成功，则返回该对象
        {
            // Type.GetType resolves a name with only a namespace in the calling assembly or
            // mscorlib alone; types in other assemblies need an assembly-qualified name, or the
            // result is null.
            Type type = Type.GetType(ctrName);
            // Activator.CreateInstance needs a public parameterless constructor and throws if the
            // type has none.
            return (type == null ? null : Activator.CreateInstance(type));
        }
        
    }
    
}
