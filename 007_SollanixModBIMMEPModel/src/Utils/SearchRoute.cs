/*
 * Finds a chain of connected MEP curves between two picked curves and, through the four-argument
 * overload, the fittings along it. CreateRoute seeds a node at one end of the start curve and runs
 * searchRoute. searchRoute is a recursive depth-first search over the neighbours that
 * MEPCurveCommon.FineLinkPipe returns, and if it fails CreateRoute retries from the other end. A
 * visited-id list shared by every call stops any curve being entered twice. backRoute then follows
 * parent links from the found node back to the start, reverses them into start-to-end order and
 * gathers fittings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class SearchRoute
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Element> CreateRoute(Element startSelect, Element endSelect)
        {
            // Non-curve input yields an empty list, and the same element picked twice yields just
            // that element with no search.
            List<Element> re = new List<Element>();
            if (!(startSelect is MEPCurve) || !(endSelect is MEPCurve)) return re;
            List<ElementId> checkList = new List<ElementId>();
            if (startSelect.Id.Equals(endSelect.Id))
            {
                re.Add(startSelect);
                return re;
            }
            // The start curve is marked visited up front so no branch can loop back into it.
            checkList.Add(startSelect.Id);
            Curve curve = (startSelect.Location as LocationCurve).Curve;
            XYZ endPt = curve.GetEndPoint(1);
            MapNode startNode = new MapNode() { _nodeElement = startSelect, _nodePoint = endPt };
            MapNode searchRe = searchRoute(ref startNode, ref endSelect, ref checkList);
            if (searchRe == null) //endPt未找到，替换为startPt重新查找
            {

                // The first pass marked every curve it reached, so the list must be reset or the
                // second pass would skip them.
                checkList.Clear();
                checkList.Add(startSelect.Id);
                XYZ startPt = curve.GetEndPoint(0);
                startNode = new MapNode() { _nodeElement = startSelect, _nodePoint = startPt };
                searchRe = searchRoute(ref startNode, ref endSelect, ref checkList);
                if (searchRe == null) return re;
            }
            List<FamilyInstance> list = new List<FamilyInstance>();
            // Only the element chain is returned; the fittings that backRoute gathers are
            // discarded here.
            return backRoute(searchRe, out list);
            
        }  
        /// <summary>
        /// 查找两条管线之间的连接路线，并输出路线上的连接管件
        /// </summary>
        /// <param name="startSelect"></param>
        /// <param name="endSelect"></param>
        /// <param name="connectFits"></param>
        /// <param name="bFindAtEndPt"></param>
        /// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Element> CreateRoute(Element startSelect, Element endSelect,out List<FamilyInstance> connectFits, out bool bFindAtEndPt )
        {
            connectFits = new List<FamilyInstance>();
            bFindAtEndPt = true;
            List<Element> re = new List<Element>();
            if (!(startSelect is MEPCurve) || !(endSelect is MEPCurve)) return re;
            List<ElementId> checkList = new List<ElementId>();
            if (startSelect.Id.Equals(endSelect.Id))
            {
                re.Add(startSelect);
                return re;
            }
            checkList.Add(startSelect.Id);
            Curve curve = (startSelect.Location as LocationCurve).Curve;
            XYZ endPt = curve.GetEndPoint(1);
            MapNode startNode = new MapNode() { _nodeElement = startSelect, _nodePoint = endPt };
            MapNode searchRe = searchRoute(ref startNode, ref endSelect, ref checkList);
            if (searchRe == null) //endPt未找到，替换为startPt重新查找
            {
                // Set before the retry, so it stays false even when the second pass also fails and
                // the empty list is returned.
                bFindAtEndPt = false;
                checkList.Clear();
                checkList.Add(startSelect.Id);
                XYZ startPt = curve.GetEndPoint(0);
                startNode = new MapNode() { _nodeElement = startSelect, _nodePoint = startPt };
                searchRe = searchRoute(ref startNode, ref endSelect, ref checkList);
                if (searchRe == null) return re;
            }

            return backRoute(searchRe, out connectFits);

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static List<Element> backRoute(MapNode searchRe, out List<FamilyInstance> list)
        {
            list = new List<FamilyInstance>();
            
            List<Element> reverseRe = new List<Element>();
            int i = 0;

            while (true)
            {
                // The found node (i == 0) is skipped, so fittings come from every node before it,
                // including the start node, each queried at its own point.
                if (i > 0)
                {
                    List<FamilyInstance> fits = new List<FamilyInstance>();
                    MEPCurveCommon.FineLinkPipe(searchRe._nodeElement, searchRe._nodePoint, out fits);
                    list.AddRange(fits);
                }
                reverseRe.Add(searchRe._nodeElement);
                searchRe = searchRe._parentNode;
                i++;
                if (searchRe == null) break;
            }
            // Parent links run from end to start, so reversing gives start-to-end order; the
            // fitting list keeps its end-to-start collection order.
            reverseRe.Reverse();
            // Walks backwards and removes an entry if the same id appears earlier, so first
            // occurrences survive; for example [A, B, A] loses its last A and becomes [A, B].
            for (int j = list.Count - 1; j >= 0; j--)
            {
                ElementId id = list[j].Id;
                for (int k = j - 1; k >= 0; k--)
                {
                    if (id.Equals(list[k].Id))//重复的管件只保留第一个
                    {
                        list.RemoveAt(j);
                        break;
                    }
                }
            }
            return reverseRe;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static MapNode searchRoute(ref MapNode startNode, ref Element endSelect, ref List<ElementId> checkList)
        {
            MapNode re = null;
            // checkList is shared by every recursive call, so a curve claimed by one branch is
            // never expanded by another; ids are marked when discovered, before any recursion.
            foreach (MEPCurve mcurve in MEPCurveCommon.FineLinkPipe(startNode._nodeElement, startNode._nodePoint))
            {
                if (checkList.FindIndex(elementId => elementId.Equals(mcurve.Id)) != -1) continue;
                checkList.Add(mcurve.Id);
                MapNode child = new MapNode();
                child._parentNode = startNode;
                child._nodeElement = mcurve;
                Curve curve = (mcurve.Location as LocationCurve).Curve;
                XYZ startPt = curve.GetEndPoint(0);
                XYZ endPt = curve.GetEndPoint(1);
                // The child keeps the end farther from the parent's point, where the search
                // continues. For example, with the parent at (0,0,0) and a child from (0,0,0) to
                // (5,0,0), 0 < 5 selects (5,0,0); equal distances pick the start point.
                child._nodePoint = startPt.DistanceTo(startNode._nodePoint) < endPt.DistanceTo(startNode._nodePoint) ? endPt : startPt;
                if (endSelect.Id.Equals(mcurve.Id))
                {
                    return child;
                }
                else
                {
                    // At most three children are stored, in discovery order; any further neighbour
                    // has still been added to checkList above.
                    if (startNode._leftChildNode == null)
                        startNode._leftChildNode = child;
                    else if (startNode._rightChildNode == null)
                        startNode._rightChildNode = child;
                    else if (startNode._middleChildNode == null)
                        startNode._middleChildNode = child;
                }
            }
            // With no children this node is a dead end unless it is itself the target.
            if (startNode._leftChildNode == null && startNode._rightChildNode == null && startNode._middleChildNode == null)
                return startNode._nodeElement != null && startNode._nodeElement.Id.Equals(endSelect.Id) ? startNode : null;
            // Depth-first: the left subtree is searched fully before the right, then the middle,
            // and the first hit wins even if it is not the shortest chain.
            if (startNode._leftChildNode != null && (re = searchRoute(ref startNode._leftChildNode, ref endSelect, ref checkList)) != null)
                return re;
            if (startNode._rightChildNode != null && (re = searchRoute(ref startNode._rightChildNode, ref endSelect, ref checkList)) != null)
                return re;
            return startNode._middleChildNode != null ? searchRoute(ref startNode._middleChildNode, ref endSelect, ref checkList) : re;
        }
    }
}
