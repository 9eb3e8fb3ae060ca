/*
 * Supplies shared helpers for modeling Revit MEP elements from DWG data: a warning when DWG
 * coordinates lie far from the origin, fitting creation at given connector positions, and lookups
 * of types, connectors and family symbols by name. AllLinkControl1 works in two passes: it first
 * gathers, for each position, the pipes whose start or end meets that point in plan. It then makes
 * fittings for every gathered group inside a single transaction. Each name lookup returns the
 * first exact, case-sensitive match, or null when nothing matches.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using RevitApplication = Sollanix.ModBIM.MEPModel.Utils.InstanceBuilder;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Selection;

using WinForms = System.Windows.Forms;

using Autodesk.Revit.DB.Plumbing;
using System.Windows.Forms;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.QUAMEVIK.ToolKit.Revit;
#endregion // Namespaces

namespace Sollanix.ModBIM.MEPModel.API.Modeling
{
    public class BaseModeling
    {
        /// <summary>
        /// Tolerance in Revit internal units, applied to X and Y separately when matching pipe ends
        /// to positions; Z is never compared.
        /// </summary>
        public const double _EqualOffset = 0.0164041994750656;
        protected Level _baseLevel, _baseLevelUp;

        protected int _counts;

        protected Document doc;

        public BaseModeling()
        {
        }

        /// <summary>
        /// Warns only when the current DWG path is absent from the linked set and the converted X
        /// or Y exceeds 1.0e7 in absolute value; Z is ignored.
        /// </summary>
        public static void RemindUserTheDwgIsTooFar(XYZ position)
        {
            var dwgFullPath = InstanceBuilder._DwgFullPath;
            // Membership is tested on the lowercased path, so entries in the set only match if
            // they were stored lowercased.
            if (!InstanceBuilder._linkedDwgFiles.Contains(dwgFullPath.ToLower()))
            {
                if (Math.Abs(MathTool.RevitTomm(position.X)) > 1.0e7 || Math.Abs(MathTool.RevitTomm(position.Y)) > 1.0e7)
                {
                    MessageBox.Show("DWG保存的距离原点太远，请使用快捷键：zm配合tab键，定位到具体项目。\n若依然弹出此提示，请联系开发者核查。", "提示");
                }
            }
            // The set is emptied on every call, whether or not a warning appeared, so entries
            // count for one check only.
            InstanceBuilder._linkedDwgFiles.Clear();
        }

        /// <summary>
        /// Adds the number of fittings created to count; an empty position array leaves count
        /// unchanged.
        /// </summary>
        protected void AllLinkControl1(Document document, List<Autodesk.Revit.DB.Plumbing.Pipe> AllPipe, MyXYZ[] MyConnectorPos, double nFittingDist, IProgress<int> iProgress, ref int count)
        {
            if (MyConnectorPos.Length != 0)
            {
                try
                {
                    List<List<MEPCurve>> pipeGroups = new List<List<MEPCurve>>();
                    for (int i = 0; i < MyConnectorPos.Length; i++)
                    {
                        // Each position reports one unit of progress and pumps pending messages
                        // before the pipes are scanned.
                        iProgress.Report(1);
                        ThreadingProgressHelper.ProcessMessages();
                        XYZ position = MyConnectorPos[i]._Position;
                        List<MEPCurve> pipesAtPoint = new List<MEPCurve>();
                        foreach (Autodesk.Revit.DB.Plumbing.Pipe item in AllPipe)
                        {
                            // A pipe whose location is not a straight Line yields null here, and
                            // the resulting exception is caught by the outer handler, so no
                            // fittings are made at all.
                            Line line = ((item.Location as LocationCurve).Curve as Line);
                            XYZ endPoint = line.GetEndPoint(0);
                            XYZ endPoint2 = line.GetEndPoint(1);
                            // && binds tighter than ||, so this reads as start matches or end
                            // matches. With position (10, 5) and an end at (10.01, 5.005), both
                            // differences fall under the tolerance, so the pipe joins the group.
                            if (Math.Abs(position.X - endPoint.X) < _EqualOffset && Math.Abs(position.Y - endPoint.Y) < _EqualOffset || Math.Abs(position.X - endPoint2.X) < _EqualOffset && Math.Abs(position.Y - endPoint2.Y) < _EqualOffset)
                            {
                                pipesAtPoint.Add(item);
                            }
                        }
                        // A group is stored even when empty, so pipeGroups stays aligned
                        // one-to-one with MyConnectorPos.
                        pipeGroups.Add(pipesAtPoint);
                    }
                    int fittingCount = 0;
                    Transaction transaction = new Transaction(document, "AllLinkControl");
                    try
                    {
                        FailureHandlingOptions failureHandlingOptions = transaction.GetFailureHandlingOptions();
                        failureHandlingOptions.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                        // With clear-after-rollback set, failures are discarded if the transaction
                        // is rolled back.
                        failureHandlingOptions.SetClearAfterRollback(true);
                        transaction.SetFailureHandlingOptions(failureHandlingOptions);
                        transaction.Start();
                        foreach (List<MEPCurve> group in pipeGroups)
                        {
                            // A lone pipe end or a crowd of more than four pipes at a point gets
                            // no fitting.
                            if (group.Count >= 2 && group.Count <= 4)
                            {
                                try
                                {
                                    DuctModeling.CreateNewFitting_Directly(document, group, nFittingDist);
                                    fittingCount++;
                                }
                                catch (Exception)
                                {
                                    // A failed group is skipped while the rest are still tried
                                    // inside the same open transaction.
                                    continue;
                                }
                            }
                        }
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        // Rollback runs only while the transaction is still open, for example when
                        // Start or Commit throws.
                        if (!transaction.HasEnded())
                        {
                            transaction.RollBack();
                        }
                    }
                    // Count grows only after the transaction code finishes; if Start throws, fittingCount
                    // is still zero.
                    count += fittingCount;
                }
                catch (Exception ex)
                {
                    // Any exception in the grouping pass ends the method silently; the string is
                    // discarded.
                    ex.ToString();
                }
            }
        }

        /// <summary>
        /// Compares in full 3D and returns the first connector within MathTool.mmToRevit(1) of the
        /// point, or null.
        /// </summary>
        protected Connector FindConnector(Autodesk.Revit.DB.Plumbing.Pipe pipe, XYZ conXYZ)
        {
            ConnectorSet connectors = pipe.ConnectorManager.Connectors;
            foreach (Connector item in connectors)
            {
                if (item.Origin.IsAlmostEqualTo(conXYZ, MathTool.mmToRevit(1d)))
                {
                    return item;
                }
            }
            return null;
        }

        protected Connector FindSprCoon(FamilyInstance Sprinkler)
        {
            //获取连接件的迭代器
            ConnectorSetIterator cSetIter = Sprinkler.MEPModel.ConnectorManager.Connectors.ForwardIterator();
            Connector SprConnector = null;
            //遍历所有连接件
            while (cSetIter.MoveNext())
            {
                SprConnector = cSetIter.Current as Connector;
                //挑出管道连接件
                if (SprConnector.Domain == Domain.DomainPiping)
                {
                    return SprConnector;
                }
            }
            // With no piping connector, this is the last connector visited, whatever its domain,
            // or null if there were none, so callers should check Domain.
            return SprConnector;
        }

        /// <summary>
        /// Returns the first piping system type whose name matches exactly, or null.
        /// </summary>
        protected PipingSystemType GetPipeSystemType(Document document, string name)
        {
            FilteredElementCollector fec = new FilteredElementCollector(document);
            fec.OfClass(typeof(PipingSystemType));
            foreach (PipingSystemType pipingSystemType in fec)
            {
                if (pipingSystemType.Name.Equals(name))
                {
                    return pipingSystemType;
                }
            }
            return null;
        }

        /// <summary>
        /// Same exact-name search as GetPipeSystemType, over pipe types.
        /// </summary>
        protected PipeType GetPipeType(Document document, string name)
        {
            FilteredElementCollector fec = new FilteredElementCollector(document);
            fec.OfClass(typeof(PipeType));
            foreach (PipeType pt in fec)
            {
                if (pt.Name.Equals(name))
                {
                    return pt;
                }
            }
            return null;
        }

        protected FamilySymbol GetSprinklerType(Document document, string name)
        {
            FamilySymbol result;

            // The name must be "Family-Type", as the type lists show it; the split is at the first
            // "-", so any later ones stay in the type name.
            int idx = name.IndexOf("-");
            int len = name.Length;

            // A name with no "-", or one that starts with it, gives null without searching.
            if (idx > 0 && len > 0)
            {
                string sys1 = name.Substring(0, idx);
                // For "Spr-K80-15", idx is 3, so sys1 is "Spr" and sys2 is the 7 characters
                // "K80-15"; a name ending in "-" gives an empty type name.
                string sys2 = name.Substring(idx + 1, len - idx - 1);

                FilteredElementCollector fec = new FilteredElementCollector(document);
                fec.OfClass(typeof(FamilySymbol));

                foreach (Element elem in fec)
                {
                    FamilySymbol sprinklerType = elem as FamilySymbol;
                    // Only symbols in the category with this exact name are considered, and both
                    // the family and type names must match exactly.
                    if (sprinklerType.Category.Name.Equals("喷头"))
                    {
                        if (sprinklerType.Family.Name.Equals(sys1) && sprinklerType.Name.Equals(sys2))
                        {
                            result = sprinklerType;
                            return result;
                        }
                    }
                }
                result = null;
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Accepts every connector without inspecting it.
        /// </summary>
        private bool AcceptConnector(Connector connector)
        {
            return true;
        }

        //找到首个RevitElement的TypeId
        private ElementId GetFirstTypeId<T>(List<T> items)
        {
            // Items that are not valid Elements, or that throw while being read, are skipped; null
            // is returned when no item yields a type id.
            foreach (T item in items)
            {
                try
                {
                    Element element = item as Element;
                    if (element != null && element.IsValidObject)
                    {
                        ElementId typeId = element.GetTypeId();
                        if (typeId != null)
                        {
                            return typeId;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return null;
        }
    }
}
