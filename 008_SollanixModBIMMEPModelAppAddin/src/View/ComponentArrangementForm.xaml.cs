/*
 * Code-behind for the component arrangement window, which handles insert, modify and copy-hole
 * modes. The constructor sets a ComponentArrangementViewModel for each of the three known mode
 * constants. BaseEdit_OnValidate checks the height offset entry only while HeightOffsetText is
 * enabled.
 */
using System.Windows;
using System.Windows.Controls;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using DevExpress.Xpf.Editors;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Exceptions;
using Sollanix.ModBIM.MEPModel.Utils;
using Image = System.Windows.Controls.Image;
using MessageBox = System.Windows.MessageBox;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    /// <summary>
    /// 构件排布界面窗口
    /// </summary>
    public partial class ComponentArrangementForm
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public ComponentArrangementForm(string arrangementType, Document doc, UIApplication uiApplication)
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
            // Each case passes both the matched constant and arrangementType, which are equal
            // here; any other value leaves DataContext unset.
            switch (arrangementType)
            {
                case CommonString.InsertComponetArrangement:
                    DataContext = new ComponentArrangementViewModel(CommonString.InsertComponetArrangement, arrangementType, doc, uiApplication);
                    break;
                case CommonString.ModifyComponetArrangement:
                    DataContext = new ComponentArrangementViewModel(CommonString.ModifyComponetArrangement, arrangementType, doc, uiApplication);
                    break;
                case CommonString.CopyHoleComponetArrangement:
                    DataContext = new ComponentArrangementViewModel(CommonString.CopyHoleComponetArrangement, arrangementType, doc, uiApplication);
                    break;
            }
        }

        /// <summary>
        /// 窗体验证机制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseEdit_OnValidate(object sender, ValidationEventArgs e)
        {
            string inputMsg = (string)e.Value;
            // Input starts out valid and is flagged only while the offset box is enabled, so a
            // disabled box accepts any text.
            e.IsValid = true;
            e.ErrorContent = string.Empty;

            if (HeightOffsetText.IsEnabled)
            {
                int x;
                // Non-integers such as "12.5" or empty text fail here. Parsed values outside
                // -10000..10000, such as 10001, fail below with the same message. Both bounds are
                // inclusive, so -10000 and 10000 pass.
                if (!int.TryParse(inputMsg, out x))
                {
                    e.IsValid = false;
                    e.ErrorContent = "请输入-10000到10000之间的整数";
                    return;
                }

                if (x < -10000 || x > 10000)
                {
                    e.IsValid = false;
                    e.ErrorContent = "请输入-10000到10000之间的整数";
                }
            }
        }
    }
}
