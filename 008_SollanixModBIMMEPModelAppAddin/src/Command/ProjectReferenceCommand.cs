/*
 * Collects every linked document loaded in the Revit session. If at least one exists, it shows the
 * project reference form modally, with a view model built from that list and the active document.
 * With no links it shows an information box and still returns Succeeded. Any exception is caught
 * and reported as Cancelled rather than Failed.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Sollanix.QUAMEVIK.ToolKit.Config;
using Sollanix.QUAMEVIK.ToolKit.View3D;
using Sollanix.QUAMEVIK.ToolKit.Authorization.MemberLogin;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using DevExpress.Xpf.Core;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
namespace Sollanix.ModBIM.MEPModel.AppAddin.Command
{
    /// <summary>
    /// 项目管理
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ProjectReferenceCommand : BaseCommand
    {
        /// <summary>
        /// 命令执行入口
        /// </summary>
        /// <param name="commandData">commandData</param>
        /// <param name="message">data</param>
        /// <param name="elements">elements</param>
        /// <returns>result</returns>
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                // Each step is null-conditional, so a missing link anywhere in the application
                // chain skips all the work and falls through to Succeeded.
                DocumentSet documents = commandData?.Application?.Application?.Documents;
                if (documents != null)
                {
                    List<Document> linkedDocuments = new List<Document>();
                    // DocumentSet enumerates plain objects, so each item is cast, and only
                    // documents loaded as links are kept; the host document has IsLinked false and
                    // is left out.
                    foreach (var document in documents)
                    {
                        Document doc = document as Document;
                        if (doc != null && doc.IsLinked)
                        {
                            linkedDocuments.Add(doc);
                        }
                    }

                    if (linkedDocuments.Count > 0)
                    {
                        Window window = new ProjectReferenceForm();
                        // The active document can arrive as null through the null-conditional
                        // chain, and the view model receives it as it is.
                        window.DataContext = new ProjectReferenceViewModel(linkedDocuments, commandData.Application?.ActiveUIDocument?.Document);
                        window.ShowDialog();
                        return Result.Succeeded;
                    }
                    else
                    {
                        DXMessageBox.Show("当前没有加载链接模型", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                   
                }
            }
            catch (Exception exception)
            {
                return Result.Cancelled;
            }

            return Result.Succeeded;
        }
    }
}
