/*
 * Runs queued decoration-modeling requests inside Revit's external-event callback, where the model
 * may be changed. Execute drains the shared Request, taking one id at a time and sending it to a
 * vertical-path, horizontal-path or room-based handler. Each handler reads its input from
 * Request.OperatedData, opens a TransactionGroup so everything it does becomes one undo step, and
 * assimilates it on success or failure. The two path handlers show a modal dialog on the selected
 * sketch elements and then delete those elements.
 */
using System;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;
using static Sollanix.BIM.Decoration.Modeling.DataManager.DepotDocumentManager;
using Sollanix.BIM.Decoration.Modeling.Factory;
using Sollanix.BIM.Decoration.Modeling.View;
using Sollanix.BIM.Decoration.Modeling.Utils;
using Sollanix.BIM.Decoration.Modeling.ViewModel;

namespace Sollanix.BIM.Decoration.Modeling.ExternalEvent
{
    public class RequestHandler : IExternalEventHandler
    {
        /// <summary>
        /// Exposed through the Request property; callers queue ids and set OperatedData here before
        /// the event is raised.
        /// </summary>
        private Request mRequest = new Request();

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="application"></param>
        public void Execute(UIApplication application)
        {
            // Keeps taking requests until none are left, so several queued requests are handled in
            // one call.
            while (this.Request.HasUnSolvedRequest())
            {
                try
                {
                    switch (this.Request.Take())
                    {
                        case RequestId.VerticalDrawEnd:
                            this.VerticalDraw(application);
                            break;
                        case RequestId.HorizontalDrawEnd:
                            this.HorizontalDraw(application);
                            break;
                        case RequestId.BasedRoomDecoration:
                            this.BasedRoomCreatDecoration(application);
                            break;
                        default:
                            break;
                    }
                }
                catch
                {
                    // Handlers catch their own exceptions inside their try blocks. Failures before
                    // those blocks, such as a bad cast of OperatedData, land here and stop this
                    // call from handling more requests.
                    break;
                }
            }
        }
        /// <summary>
        /// 类名
        /// </summary>
        /// <returns></returns>
        public String GetName()
        {
            return "External Event For BIM.Decoration";
        }

        private void VerticalDraw(UIApplication application)
        {
            UIDocument uiDoc = application.ActiveUIDocument;
            Document doc = uiDoc.Document;
            Selection selection = uiDoc.Selection;
            // A direct cast, so data of another type throws here, before the transaction group
            // starts.
            List<ElementId> draws = (List<ElementId>)mRequest.OperatedData;
            List<Element> lines = new List<Element>();
            List<ElementId> deleteIds = new List<ElementId>();
            foreach (var id in draws)
            {
                var element = doc.GetElement(id);
                // Only model lines and arcs form the path; other selected elements are ignored and
                // left in place.
                if (element is ModelLine || element is ModelArc)
                {
                    deleteIds.Add(id);
                    lines.Add(element);
                }
            }
            TransactionGroup tg = new TransactionGroup(doc);
            try
            {
                tg.Start("垂直路径布置");
                // If the user cancels the pick, Revit throws and the catch below still deletes the
                // sketch lines.
                XYZ startPoint = selection.PickPoint("选择布置装饰层的一侧");
                DecorationProcessForm form = new DecorationProcessForm();
                VerticalProcessViewModel viewModel = new VerticalProcessViewModel(application, doc, DepotDocument.TechnologyDepotList, lines, startPoint);
                form.DataContext = viewModel;
                form.ShowDialog();
                ElementTool.DeleteElements(doc, deleteIds);
                // Emptied so that, if Assimilate throws, the catch does not try to delete the same
                // elements again.
                deleteIds.Clear();
                // Merges the inner transactions into one undo entry with the name given to Start.
                tg.Assimilate();
            }
            catch (Exception)
            {
                // Only a started group can be assimilated; if Start itself failed, nothing is
                // done.
                if (tg.GetStatus() == TransactionStatus.Started)
                {
                    if (deleteIds.Count > 0)
                    {
                        ElementTool.DeleteElements(doc, deleteIds);
                    }
                    tg.Assimilate();
                }
            }
        }
        private void HorizontalDraw(UIApplication application)
        {
            // With as, data of another type becomes null and the foreach below throws into
            // Execute's catch.
            List<ElementId> draws = mRequest.OperatedData as List<ElementId>;
            Document doc = application.ActiveUIDocument.Document;
            List<Element> floor = new List<Element>();
            List<ElementId> deleteIds = new List<ElementId>();
            foreach (var id in draws)
            {
                var element = doc.GetElement(id);
                if (element is Floor)
                {
                    floor.Add(doc.GetElement(id));
                    deleteIds.Add(id);
                }
            }
            TransactionGroup tg = new TransactionGroup(doc);
            try
            {
                tg.Start("水平路径布置");
                DecorationProcessForm form = new DecorationProcessForm();
                // Unlike the vertical case, no side point is picked, so null is passed in its
                // place.
                HorizontalProcessViewModel viewModel = new HorizontalProcessViewModel(application, doc, DepotDocument.TechnologyDepotList, floor, null);
                form.DataContext = viewModel;
                form.ShowDialog();
                ElementTool.DeleteElements(doc, deleteIds);
                tg.Assimilate();
            }
            catch (Exception)
            {
                // On failure the floors in deleteIds are kept, unlike the vertical handler.
                if (tg.GetStatus() == TransactionStatus.Started)
                {
                    tg.Assimilate();
                }
            }
        }
        private void BasedRoomCreatDecoration(UIApplication application)
        {
            object[] eleParams = mRequest.OperatedData as object[];
            Document doc = application.ActiveUIDocument.Document;
            TransactionGroup tg = new TransactionGroup(doc);
            try
            {
                tg.Start("按房间布置");
                // The builder is found by its registered name string, and the whole parameter
                // array is passed through unchanged.
                DecorateModelBuilderFactory.GetInstance().GetBuilderByName("按房间生成装修层").BuildModel(eleParams);
                tg.Assimilate();
            }
            catch (Exception)
            {
                if (tg.GetStatus() == TransactionStatus.Started)
                {
                    tg.Assimilate();
                }
            }
        }
        /// <summary>
        /// 获取请求类
        /// </summary>
        public Request Request
        {
            get { return mRequest; }
        }
    }
}
