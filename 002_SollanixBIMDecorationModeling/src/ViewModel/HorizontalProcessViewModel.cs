/*
 * Builds horizontal decoration under the floors in a path. Modeling takes each Floor among the
 * path elements and turns each edge loop of its planar bottom faces into a CurveLoop. It passes
 * all loops to ElementCommonFunc.ClassifyLoopList and converts the loops in its first output list
 * to CurveArrays. It then calls TechnologyModeling.CreateHorizontalByPath once with those arrays,
 * BaseLevel and TechnologyItemList. GetIsVerticalTechnology is fixed to false.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.BIM.Decoration.Modeling.Modeling;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem;
using System;
using System.Linq;
using System.Windows;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.Model.BusiModel.DataManager;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    public class HorizontalProcessViewModel : ProcessBaseViewModel
    {
        public HorizontalProcessViewModel(UIApplication uiApplication, Document document,
            List<TechnologyDepot> technologyDepotList, List<Element> createPathElemList, XYZ dirPoint) : base(uiApplication, document, technologyDepotList, createPathElemList, dirPoint)
        {
        }

        protected override bool GetIsVerticalTechnology()
        {
            return false;
        }

        protected override void Modeling()
        {
            // Nothing is built unless there are path elements, a base level and a technology item
            // list. Elements other than floors, and bottom faces that are not planar, contribute
            // no loops.
            if (pathElementList != null && pathElementList.Count > 0 && BaseLevel != null && TechnologyItemList != null)
            {
                // 获取底面的边界曲线数组
                List<CurveArray> curveArrays = new List<CurveArray>();
                List<CurveLoop> curveLoops = new List<CurveLoop>();
                foreach (var element in pathElementList)
                {
                    if (element is Floor floor)
                    {
                        IList<Reference> bottomfaceReferences = HostObjectUtils.GetBottomFaces(floor);
                        if (bottomfaceReferences.Count > 0)
                        {
                            foreach (var bottomfaceReference in bottomfaceReferences)
                            {
                                var bottomFace = floor.GetGeometryObjectFromReference(bottomfaceReference);
                                if (bottomFace is PlanarFace planarface)
                                {
                                    foreach (EdgeArray edgeArray in planarface.EdgeLoops)
                                    {
                                        // A loop whose edges cannot be appended is dropped, while
                                        // the other loops of the same face are still kept.
                                        CurveLoop curveLoop = Convert2CurveLoop(edgeArray, planarface);
                                        if (curveLoop != null)
                                        {
                                            curveLoops.Add(curveLoop);
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
                if(curveLoops.Count > 0)
                {
                    List<CurveLoop> outCurloopsList= new List<CurveLoop>();
                    List<List<CurveLoop>> outCurLoopList = new List<List<CurveLoop>>();
                    // Only the first output list is used for modeling; if it is empty, nothing is
                    // created.
                    ElementCommonFunc.ClassifyLoopList(curveLoops, outCurloopsList, outCurLoopList);
                    if(outCurloopsList.Count > 0)
                    {
                        foreach (var curveLoop in outCurloopsList)
                        {
                            var curveArray = ElementCommonFunc.Convert2CurveArray(curveLoop, null, false);
                            curveArrays.Add(curveArray);
                        }
                        // A single call covers the loops of all floors together.
                        TechnologyModeling.CreateHorizontalByPath(uiApp, curveArrays, BaseLevel, TechnologyItemList);
                    }
                }
            }
        }

        /// <summary>
        /// The edges are taken as they run around the face. Returns null when any edge fails to
        /// append, so the whole loop is dropped rather than left partial.
        /// </summary>
        private CurveLoop Convert2CurveLoop(EdgeArray edgeArray, Face face)
        {
            var curveloop = new CurveLoop();
            foreach (Edge edge in edgeArray)
            {
                try
                {
                    // CurveLoop.Append throws when a curve does not continue from the end of the
                    // previous one, and the catch below turns that into a null result.
                    curveloop.Append(edge.AsCurveFollowingFace(face));
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return curveloop;
        }       
    }
}
