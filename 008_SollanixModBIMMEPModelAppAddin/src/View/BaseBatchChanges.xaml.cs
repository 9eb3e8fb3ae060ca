/*
 * Code-behind for the batch-change window: the constructor fills the XAML's DataControl host with
 * a user control created from its full type name.
 */
using System;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.Windows;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    /// <summary>
    /// 批量修改界面
    /// </summary>
    public partial class BaseBatchChanges 
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public BaseBatchChanges(string settingType)
        {
            InitializeComponent();
            // Only "BaseOldParamsSettingType" puts content into DataControl; any other settingType
            // leaves it empty.
            if (settingType == "BaseOldParamsSettingType")
            {
                DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.MEPModel.AppAddin.View.Control.TopOffsetControl");
            }
        }

        /// <summary>
        /// 构建窗体控件
        /// </summary>
        /// <param name="ctrName"></param>
        /// <returns></returns>
        public object CreatUsercontrol(string ctrName)
        {
            // Type.GetType with a name that is not assembly-qualified searches only the calling
            // assembly and mscorlib; an unresolved name returns null, which then becomes the
            // Content.
            Type ctrType = Type.GetType(ctrName);
            if (ctrType != null)
            {
                return Activator.CreateInstance(ctrType);
            }

            return null;
        }
    }
}
