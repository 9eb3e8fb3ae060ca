/*
 * Opens column recognition from a column table. It only does so in a plan view and only when the
 * project holds a suitably set up column family. HaveColumnSheetRecognition checks the family
 * condition, and the ColumnListener takes over after that.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Sollanix.ModBIM.CivilModel.AppAddin.Listener;
using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using DevExpress.Xpf.Core;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ColumnRecognitionByColumnSheetCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            UIApplication uiApp = commandData.Application;

            //在楼层平面中点击
            bool redirected;
            try
            {
                // A thrown exception fails the command. A false result ends it quietly as
                // Succeeded.
                redirected = ViewRedirectHelper.RedirectToViewPlane(uiApp.ActiveUIDocument);
            }
            catch
            {
                return Result.Failed;
            }

            if (!redirected)
            {
                return Result.Succeeded;
            }

            if (!HaveColumnSheetRecognition(uiApp.ActiveUIDocument.Document))
            {
                DXMessageBox.Show("该项目中没有列表框竖构反识别族类！");

                return Result.Failed;
            }

            try
            {
                // The listener is created and not kept. Unlike ColumnRecognitionCommand, this
                // command passes false as its third argument.
                ColumnListener columnListener = new ColumnListener(uiApp, StepEnum.ShowForm, false);
                return Result.Succeeded;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
        }

        /// <summary>
        /// Scans structural column types whose family name matches exactly. The first such type
        /// with a non-null parameter value decides the result: true if its text is non-empty, false
        /// otherwise, and the remaining types are not checked. If no type matches, the result is
        /// false.
        /// </summary>
        private bool HaveColumnSheetRecognition(Document doc)
        {
            FilteredElementCollector collector = new FilteredElementCollector(doc);
            collector.OfClass(typeof(FamilySymbol)).OfCategory(BuiltInCategory.OST_StructuralColumns);

            IList<Element> eleList = collector.ToElements();

            foreach (var ele in eleList)
            {
                FamilySymbol symbol = ele as FamilySymbol;
                if (symbol == null) continue;

                if (symbol.Family.Name.Equals("HY_结构柱"))
                {
                    var value = RevitParameterOperator.GetElementParamterValue(symbol, "标高范围");
                    if (value != null)
                    {
                        return !string.IsNullOrEmpty(value.ToString());
                    }
                }
            }

            return false;
        }
    }
}
