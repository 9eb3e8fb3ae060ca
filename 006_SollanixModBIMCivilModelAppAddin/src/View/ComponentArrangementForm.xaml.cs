/*
 * Code-behind for an arrangement settings window. The constructor picks a view model by
 * arrangement type and sets it as the DataContext. A validation handler checks the height-offset
 * entry while that box is enabled.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Editors;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using Sollanix.ModBIM.CivilModel.AppAddin.Helper;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    /// ComponentArrangementForm.xaml interaction logic
    /// </summary>
    public partial class ComponentArrangementForm : Window
    {
        /// <summary>
        /// "RebarArrangement" and "IndependentFoundationArrangement" get their own titles; any other
        /// arrangementType is the title of an arrangement of architectural families.
        /// </summary>
        public ComponentArrangementForm(string arrangementType, Document doc, UIApplication uiApplication)
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
            // The two named cases differ only in the title. Both pass arrangementType on as the
            // second argument.
            switch (arrangementType)
            {
                case "RebarArrangement":
                    DataContext = new ComponentArrangementViewModel("钢筋布置设置", arrangementType, doc, uiApplication);
                    break;
                case "IndependentFoundationArrangement":
                    DataContext = new ComponentArrangementViewModel("独立基础布置设置", arrangementType, doc, uiApplication);
                    break;
                // Here arrangementType itself is the title, and the UI name of the first supported
                // category takes its place as the second argument.
                default:
                    // 场地构件、装饰构件按建筑专业的族布置，标题为传入的类型
                    DataContext = new ComponentArrangementViewModel(arrangementType, SupportCategoryInfo._supportCategorys[0]._uiName, doc, uiApplication);
                    break;
            }
        }

        private void BaseEdit_OnValidate(object sender, ValidationEventArgs e)
        {
            string value = (string)e.Value;
            // Validation starts as valid with no error, so a disabled box always passes and an
            // earlier message does not linger.
            e.IsValid = true;
            e.ErrorContent = string.Empty;
            if (HeightOffsetText.IsEnabled)
            {
                int t;
                // Only whole numbers pass. Input such as "12.5", "abc" or null fails the parse.
                if (!int.TryParse(value, out t))
                {
                    e.IsValid = false;
                    e.ErrorContent = "输入值不合法";
                    return;
                }
                // Both bounds are inclusive, so -10000 and 10000 pass and 10001 is rejected.
                if (t < -10000 || t > 10000)
                {
                    e.IsValid = false;
                    e.ErrorContent = "输入值不合法";
                }
            }
        }
    }
}
