/*
 * Adds shared parameter data under the SmartBIM key, then room names and numbers, to the active
 * document inside one manual transaction, with a progress window open meanwhile. A failure rolls
 * both steps back together and returns Failed with the exception text as the message.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.BIM.Decoration.Modeling.AdditionRoomInfo;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.Utils;
using System;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class AddtionRoomInfoCommand : BaseCommand
    {
        protected override Result DoExecute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Document doc = commandData.Application.ActiveUIDocument.Document;
            Transaction trans = new Transaction(doc, "添加房间参数信息命令");
            FailureHandlingOptions failOpt = trans.GetFailureHandlingOptions();

            // The WarningDiscard preprocessor is attached before Start, so failures raised during
            // the transaction pass through it.
            WarningDiscard wd = new WarningDiscard();
            failOpt.SetFailuresPreprocessor(wd);
            trans.SetFailureHandlingOptions(failOpt);

            // Start sits outside the try, so if it throws the error reaches BaseCommand, which
            // returns Failed with no message set.
            trans.Start();
            try
            {
                //进度条
                ThreadingProgressHelper.ShowProgressWindow();

                AddShareParam addShareData = new AddShareParam();
                addShareData.AddShareParamData(doc, "SmartBIM");
                AddRoomInfo addRoom = new AddRoomInfo();
                addRoom.AddRoomNameAndNum(doc);
                trans.Commit();
            }
            catch (Exception e)
            {
                // Errors are reported to the caller after rollback.
                trans.RollBack();
                message = e.Message;
                return Result.Failed;
            }
            finally
            {
                //进度条
                if (ThreadingProgressHelper.ThreadingProgressWindow != null)
                {
                    // This runs on both the success and the failure path, so the progress window
                    // is closed before the command returns either way.
                    ThreadingProgressHelper.CloseProgressWindow();
                }
            }

            return Result.Succeeded;
        }
    }
}
