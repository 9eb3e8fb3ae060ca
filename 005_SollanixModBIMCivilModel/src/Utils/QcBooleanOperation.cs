/*
 * Wraps Revit solid Boolean operations and pulls solid geometry out of elements, mainly structural
 * framing. Execute returns a new solid from a union, intersection or difference. Execute_Modify
 * changes its first solid in place. Both pass through private helpers that skip null or
 * zero-volume inputs and turn Revit exceptions into a null result or an unchanged solid. GetSolids
 * collects an element's solids, trying family geometry first and the element's own geometry
 * second, and GetOriginalSolid merges them into one. Two document-level methods switch end joins
 * on or off for structural framing instances inside a transaction they open and commit themselves.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class QcBooleanOperation
    {
        /// <summary>
        /// Returns a new solid and reports through succeed whether it is non-null. Union and
        /// Intersect are matched explicitly, and every other BoolOper value runs Difference. The
        /// helpers return null for empty inputs or Revit failures, so succeed is false in those
        /// cases too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Solid Execute(Solid solidA, Solid solidB, BoolOper boolOper, ref bool succeed)
        {
            if (solidA == null || solidB == null)
            {
                succeed = false;
                return null;
            }

            Solid ret = null;
            if (boolOper == BoolOper.Union)
            {
                ret = Union(solidA, solidB);
            }
            else if (boolOper == BoolOper.Intersect)
            {
                ret = Intersect(solidA, solidB);
            }
            else
            {
                ret = Difference(solidA, solidB);
            }

            succeed = ret != null;
            return ret;
        }

        /// <summary>
        /// Changes solidA in place. Here Union and Difference are matched explicitly, and every
        /// other value runs Intersect, which is the reverse of the fallback in Execute. The return
        /// value is true whenever both inputs are non-null, even if the helper skipped the
        /// operation or caught an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Execute_Modify(ref Solid solidA, Solid solidB, BoolOper boolOper)
        {
            if (solidA == null || solidB == null)
            {
                return false;
            }

            if (boolOper == BoolOper.Union)
            {
                Union_ModifyOri(ref solidA, solidB);
            }
            else if (boolOper == BoolOper.Difference)
            {
                Difference_ModifyOri(ref solidA, solidB);
            }
            else
            {
                Intersect_ModifyOri(ref solidA, solidB);
            }

            // A true result only means the inputs were non-null, not that solidA changed.
            return true;
        }

        /// <summary>
        /// Narrows the given collector to FamilyInstance elements in the structural framing
        /// category and copies the matches into a new list. FilteredElementCollector methods narrow
        /// the collector they are called on, so the caller's collector is consumed by this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Element> GetGriderElement(FilteredElementCollector collector)
        {
            var ret = new List<Element>();

            var catFilters = new List<ElementFilter>();
            catFilters.Add(new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming));

            ret.AddRange(collector.WherePasses(new LogicalOrFilter(catFilters))
                            .OfClass(typeof(FamilyInstance))
                            .ToElements());

            return ret;
        }

        /// <summary>
        /// Returns half the difference between the summed surface areas and the surface area of the
        /// union. For two unit cubes sharing one face: 6 + 6 − 10 (the 1×1×2 union box) = 2, and
        /// half of that is 1, the shared face's area. Returns 0 when either solid is null or the
        /// union fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetIntersectArea(Solid solid1, Solid solid2)
        {
            double ret = 0;
            if (solid1 == null || solid2 == null)
            {
                return ret;
            }

            bool succeed = false;
            var intSolid = Execute(solid1, solid2, BoolOper.Union, ref succeed);
            if (intSolid != null)
            {
                //计算solid1和solid2插值
                ret = (solid1.SurfaceArea + solid2.SurfaceArea - intSolid.SurfaceArea) / 2;
            }

            return ret;
        }

        /// <summary>
        /// Merges all solids of an element into one new solid. The last solid is cloned so later
        /// in-place unions do not alter the element's own geometry. If the clone is null, a
        /// self-union through Execute produces a fresh copy instead. The remaining solids are then
        /// unioned into it one by one, from the second-last back to the first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Solid GetOriginalSolid(Element element)
        {
            Solid ret = null;
            var solids = QcBooleanOperation.GetSolids(element);
            bool succeed = false;
            if (solids != null && solids.Count > 0)
            {
                var tempSolid = solids[solids.Count - 1];
                ret = ElementCommonFunc.SolidClone(tempSolid); //2023-3-8 solid赋值方式和之前的做布尔运算不同，由之前赋值改为clone
                if (ret == null)
                {
                    ret = QcBooleanOperation.Execute(tempSolid, tempSolid, BoolOper.Union, ref succeed);
                }

                // If ret is still null here, each Execute_Modify call returns false without doing
                // anything, and the method returns null.
                for (var i = solids.Count - 2; i >= 0; i--)
                {
                    tempSolid = solids[i];
                    QcBooleanOperation.Execute_Modify(ref ret, tempSolid, BoolOper.Union);
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns null for a null or invalid element. For a FamilyInstance, the family's original
        /// geometry is tried first at Fine detail, and the element's own geometry is used if that
        /// yields no solids. Other elements use their own geometry directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Solid> GetSolids(Element element)
        {
            List<Solid> ret = null;

            if (element != null && element.IsValidObject)
            {
                var options = new Options();
                options.DetailLevel = ViewDetailLevel.Fine;
                var fi = element as FamilyInstance;
                if (fi != null)
                {
                    ret = QcBooleanOperation.GetFamilyInstanceGeometrySolids(fi, options);
                    if (ret == null || ret.Count == 0)
                    {
                        ret = GetSystemInstanceGeometrySolids(element);
                    }
                }
                else
                {
                    ret = GetSystemInstanceGeometrySolids(element);
                }
            }

            return ret;
        }

        /// <summary>
        /// Calls AllowJoinAtEnd on end 0 and end 1 of every framing instance found, inside one
        /// transaction. RemoveGirderJoinAndCut below undoes this with DisallowJoinAtEnd.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RecoverGirderJoinAndCut(Document doc)
        {
            if (doc == null)return;

            var eleList = GetGriderElement(new FilteredElementCollector(doc));
            if (eleList == null)return;

            var trans = new Transaction(doc);
            trans.Start("RecoverGirderJoinAndCut");
            foreach (var ele in eleList)
            {
                var fi = ele as FamilyInstance;
                if (fi != null)
                {
                    StructuralFramingUtils.AllowJoinAtEnd(ele as FamilyInstance, 0);
                    StructuralFramingUtils.AllowJoinAtEnd(ele as FamilyInstance, 1);
                }
            }
            trans.Commit();
        }

        /// <summary>
        /// Calls DisallowJoinAtEnd on both ends of every framing instance in one transaction, which
        /// is the counterpart of RecoverGirderJoinAndCut.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveGirderJoinAndCut(Document doc)
        {
            if (doc == null)return;

            var eleList = GetGriderElement(new FilteredElementCollector(doc));
            if (eleList == null)return;

            var trans = new Transaction(doc);
            trans.Start("RemoveGirderJoinAndCut");
            foreach (var ele in eleList)
            {
                var fi = ele as FamilyInstance;
                if (fi != null)
                {
                    StructuralFramingUtils.DisallowJoinAtEnd(ele as FamilyInstance, 0);
                    StructuralFramingUtils.DisallowJoinAtEnd(ele as FamilyInstance, 1);
                }
            }
            trans.Commit();
        }
        /// <summary>
        /// The instance geometry is read only to find a placement transform. Then the family's
        /// original geometry, which GetOriginalGeometry returns without the instance transform, is
        /// fetched and moved by that transform. Only top-level solids are kept. If no
        /// GeometryInstance is found, null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Solid> GetFamilyInstanceGeometrySolids(FamilyInstance familyInstance, Options options)
        {
            if (familyInstance == null)return null;

            var geomElem = familyInstance.get_Geometry(options);
            if (geomElem == null)return null;

            var tf = GetTransform(geomElem);
            if (tf == null)return null;

            // This changes the detail level on the caller's Options object, not on a copy.
            options.DetailLevel = ViewDetailLevel.Medium;
            geomElem = familyInstance.GetOriginalGeometry(options);
            if (geomElem == null)return null;

            return GetSolids(geomElem.GetTransformed(tf));
        }

        /// <summary>
        /// Walks nested GeometryInstances recursively. It keeps solids with more than two faces and
        /// appends them to the shared list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GetInstanceSolids(GeometryInstance geoInstance, List<Solid> solids)
        {
            if (geoInstance == null || solids == null)return;

            var geomObjs = geoInstance.GetInstanceGeometry();
            foreach (var geomObj in geomObjs)
            {
                var solid = geomObj as Solid;
                if (solid != null && solid.Faces.Size > 2)
                {
                    solids.Add(solid);
                    continue;
                }

                var geoIns = geomObj as GeometryInstance;
                if (geoIns != null)
                {
                    GetInstanceSolids(geoIns, solids);
                }
            }
        }

        /// <summary>
        /// Looks only at top-level objects, with no recursion into instances. Any solid with at
        /// least one face is kept, which is looser than the more-than-two-faces test used
        /// elsewhere.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Solid> GetSolids(GeometryElement geomElem)
        {
            var ret = new List<Solid>();
            if (geomElem == null)return ret;

            foreach (var obj in geomElem)
            {
                var solid = obj as Solid;
                if (solid != null && solid.Faces.Size > 0)
                {
                    ret.Add(solid);
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads geometry with default options plus references. It keeps top-level solids with more
        /// than two faces. Returns an empty list, not null, when nothing qualifies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Solid> GetSystemInstanceGeometrySolids(Element element)
        {
            if (element == null)return null;

            var options = new Options();
            options.ComputeReferences = true;
            List<Solid> solids = new List<Solid>();
            GeometryElement geomElem = element.get_Geometry(options);
            if (geomElem != null)
            {
                foreach (var obj in geomElem)
                {
                    if (obj != null)
                    {
                        var solid = obj as Solid;
                        if (solid != null && solid.Faces.Size > 2)
                        {
                            solids.Add(solid);
                        }
                    }
                }

                // 当Solid形如三棱柱时，需要特殊处理
                if (solids.Count == 0)
                {
                    // Runs only when no top-level solid qualified. It then gathers solids from
                    // instance geometry, including nested instances.
                    foreach (var obj in geomElem)
                    {
                        var geoInstance = obj as GeometryInstance;
                        if (geoInstance != null)
                        {
                            GetInstanceSolids(geoInstance, solids);
                        }
                    }
                }
            }

            return solids;
        }

        /// <summary>
        /// If several GeometryInstances appear, the last one's transform wins. Returns null when
        /// there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Transform GetTransform(GeometryElement geomElem)
        {
            Transform ret = null;
            foreach (var obj in geomElem)
            {
                GeometryInstance geoInstance = null;
                geoInstance = obj as GeometryInstance;
                if (geoInstance != null)
                {
                    ret = geoInstance.Transform;
                }
            }

            return ret;
        }

        /// <summary>
        /// An input counts as empty if it is null or if its volume compares at or below 0 with a
        /// 0.0001 tolerance. With one side empty, a clone of the other side is returned if that
        /// side has volume. With both sides empty, the result is null. Otherwise Revit's union
        /// runs, and any exception gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Solid Union(Solid solid1, Solid solid2)
        {
            if (solid1 == null && solid2 == null)
            {
                return null;
            }

            if (solid1 == null || MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) <= 0)
            {
                if (MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) > 0)
                {
                    return SolidUtils.Clone(solid2);
                }
                else
                {
                    return null;
                }
            }

            if (solid2 == null || MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) <= 0)
            {
                if (MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) > 0)
                {
                    return SolidUtils.Clone(solid1);
                }
                else
                {
                    return null;
                }
            }

            try
            {
                return BooleanOperationsUtils.ExecuteBooleanOperation(solid1, solid2, BooleanOperationsType.Union);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Merges each element's solids through GetOriginalSolid, then unions the two results. A
        /// null merge on one side falls back to the other side's clone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Solid Union(Element element1, Element element2)
        {
            var solid1 = GetOriginalSolid(element1);
            var solid2 = GetOriginalSolid(element2);
            return Union(solid1, solid2);
        }

        /// <summary>
        /// Runs the union directly on solid1. When solid1 is empty and solid2 has volume, solid1 is
        /// replaced with a clone of solid2, which is why it is passed by ref. Exceptions are
        /// swallowed, leaving solid1 as Revit left it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Union_ModifyOri(ref Solid solid1, Solid solid2)
        {
            if (solid1 == null && solid2 == null)
            {
                return;
            }

            if (solid1 == null || MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) <= 0)
            {
                if (MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) > 0)
                {
                    solid1 = SolidUtils.Clone(solid2);
                }
                return;
            }

            if (solid2 == null || MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) <= 0)
            {
                if (MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) > 0)
                {
                    solid2 = SolidUtils.Clone(solid1);
                }
                return;
            }

            try
            {
                BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(solid1, solid2, BooleanOperationsType.Union);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// An empty solid1 gives null, because there is nothing to subtract from. An empty solid2
        /// gives a clone of solid1, so the result never shares an object with the input.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Solid Difference(Solid solid1, Solid solid2)
        {
            if (solid1 == null && solid2 == null)
            {
                return null;
            }

            if (solid1 == null || MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) <= 0)
            {
                return null;
            }

            if (solid2 == null || MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) <= 0)
            {
                return SolidUtils.Clone(solid1);
            }

            try
            {
                return BooleanOperationsUtils.ExecuteBooleanOperation(solid1, solid2, BooleanOperationsType.Difference);
            }
            catch (Exception)
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Solid Difference(Element element1, Element element2)
        {
            var solid1 = GetOriginalSolid(element1);
            var solid2 = GetOriginalSolid(element2);
            return Difference(solid1, solid2);
        }

        /// <summary>
        /// Subtracts solid2 from solid1 in place. Nothing happens if either side is empty or if
        /// Revit throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Difference_ModifyOri(ref Solid solid1, Solid solid2)
        {
            if (solid1 == null && solid2 == null)
            {
                return;
            }

            if (solid1 == null || MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) <= 0)
            {
                return;
            }

            if (solid2 == null || MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) <= 0)
            {
                return;
            }

            try
            {
                BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(solid1, solid2, BooleanOperationsType.Difference);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Needs both solids to have volume, and returns null otherwise. Revit exceptions also give
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Solid Intersect(Solid solid1, Solid solid2)
        {
            if (solid1 == null || solid2 == null ||
                MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) <= 0 ||
                MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) <= 0)
            {
                return null;
            }

            try
            {
                return BooleanOperationsUtils.ExecuteBooleanOperation(solid1, solid2, BooleanOperationsType.Intersect);
            }
            catch (Exception)
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Solid Intersect(Element element1, Element element2)
        {
            var solid1 = GetOriginalSolid(element1);
            var solid2 = GetOriginalSolid(element2);
            return Intersect(solid1, solid2);
        }

        /// <summary>
        /// Intersects solid1 in place only when both have volume. Otherwise, or if Revit throws,
        /// solid1 is left untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Intersect_ModifyOri(ref Solid solid1, Solid solid2)
        {
            if (solid1 == null || solid2 == null ||
                MathCalcFunc.CompareValue(solid1.Volume, 0, 0.0001) <= 0 ||
                MathCalcFunc.CompareValue(solid2.Volume, 0, 0.0001) <= 0)
            {
                return;
            }

            try
            {
                BooleanOperationsUtils.ExecuteBooleanOperationModifyingOriginalSolid(solid1, solid2, BooleanOperationsType.Intersect);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Checks every face of the first solid against every face of the second. It collects each
        /// intersection curve whose tessellation has at least two points. The 1-unit extrusion
        /// along +Z runs only if the curve-loop list has entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Solid FaceIntersectCalc(Solid befExeSolid1, Solid befExeSolid2)
        {
            Solid retSolid = null;
            if (befExeSolid1 != null && befExeSolid2 != null && befExeSolid1.Edges.Size > 0 && befExeSolid2.Edges.Size > 0)
            {
                List<CurveLoop> newCurveLoopItems = new List<CurveLoop>();

                CurveLoop newCurveLoopItem = new CurveLoop();

                List<Curve> ret = new List<Curve>();


                foreach (Face energyfacefirstItem in befExeSolid1.Faces)
                {
                    foreach (Face energyfacefirstItem1 in befExeSolid2.Faces)
                    {
                        Curve retCur;
                        // The && stops evaluation at the first test, so retCur is read only when
                        // the faces reported Intersecting.
                        if (energyfacefirstItem.Intersect(energyfacefirstItem1, out retCur) == FaceIntersectionFaceResult.Intersecting
                            && retCur.Tessellate().Count >= 2)
                        {
                            ret.Add(retCur);
                        }
                    }
                }

                if (newCurveLoopItems.Count > 0)
                {
                    retSolid = GeometryCreationUtilities.CreateExtrusionGeometry(newCurveLoopItems, new XYZ(0, 0, 1), 1);
                }
            }

            return retSolid;
        }
    }
}
