/*
 * Batch-edit window that picks which parameter user control to host from a setting-type string
 * passed by the caller. The constructor maps that string to a control class name, builds the
 * control by reflection through CreatUsercontrol, and places it in DataControl.
 */
using System;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    /// 批量修改界面：上部是各识别的参数控件，下部是名称的前缀、后缀与替换
    /// </summary>
    public partial class BaseBatchChanges
    {
        /// <summary>
        /// 按各识别传入的类型放入其参数控件
        /// </summary>
        public BaseBatchChanges(string settingType)
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
            string control;
            // An unrecognised setting type returns before DataControl.Content is set, so the upper
            // panel stays empty.
            if (settingType == "梁修改")
                control = "BeamTopOffsetControl";
            else if (settingType == "批量修改")
                control = "TopOffsetControl";
            else if (settingType == "BaseWindow")
                control = "DoorWindowBottomControl";
            else if (settingType == "批量修改参数")
                control = "PileBottomControl";
            else if (settingType == "墙体批量修改")
                control = "WallTopOffsetControl";
            else if (settingType == "独基参数设置页面" || settingType == Settings._Default.BatchChanges)
                control = "PileCapParamSettingControl";
            else
                return;
            DataControl.Content = CreatUsercontrol("Sollanix.ModBIM.CivilModel.AppAddin.View.Control." + control);
        }

        /// <summary>
        /// 构建窗体控件
        /// </summary>
        public object CreatUsercontrol(string ctrName)
        {
            // Type.GetType with a name that has no assembly part only searches the calling
            // assembly and mscorlib; if the type is not found, null comes back and becomes the
            // content.
            Type ctrType = Type.GetType(ctrName);
            if (ctrType != null)
            {
                // Needs a public parameterless constructor on the control type.
                return Activator.CreateInstance(ctrType);
            }

            return null;
        }
    }
}
