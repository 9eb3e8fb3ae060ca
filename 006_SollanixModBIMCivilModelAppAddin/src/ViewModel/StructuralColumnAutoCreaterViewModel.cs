/*
 * Runs automatic constructional column placement on the selected walls. ArrangementModeling casts
 * the walls to Element, hands them to ConstructionalColumnCreator and creates the columns. It then
 * saves CColumnConfigData to file, records the creator's error elements in the static list and
 * shows them. That static list outlives each instance.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using DevExpress.Mvvm;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.CivilModel.AutoCreation;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    /// <summary>
    /// 构造柱自动布置
    /// </summary>
    public class StructuralColumnAutoCreaterViewModel : IntelligentArrangementByWallBaseViewModel
    {

        #region 字段列表
        public static List<Element> error = new List<Element>();
        public ConstructionalColumnCreator autoCreateCColumn;
        public List<Element> error1 = new List<Element>();
        #endregion

        #region 构造函数
        public StructuralColumnAutoCreaterViewModel(Document document, UIApplication uiApplication)
            : base(document, uiApplication)
        {
            error1 = new List<Element>();
            this.TitleName = "构造柱自动布置";
            // error1 ends up as the same list object as the static error, replacing the list
            // created just above.
            error1 = error;
        }
        #endregion

        #region 方法集合

        /// <summary>
        /// 建模入口
        /// </summary>
        public override void ArrangementModeling()
        {
            autoCreateCColumn = new ConstructionalColumnCreator(uiApp, Walls.Select(e => e as Element).ToList());
            autoCreateCColumn.CreateConstructColumn();
            CColumnConfigData.Instance().SaveParamToFile();
            // Replaces the static list reference, so later instances see this run's errors while
            // this instance's error1 keeps the old list.
            error = autoCreateCColumn.errorElementList;
            autoCreateCColumn.ShowError();
        }
        #endregion



    }
}
