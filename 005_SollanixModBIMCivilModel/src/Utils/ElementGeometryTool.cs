/*
 * Static geometry and parameter helpers for a Revit model. They read beam profiles and faces, wall
 * bottoms, elevations and hosted doors, windows and openings, measure an opening along a wall
 * curve, gather bounding boxes and nearby elements, draw curves as model lines, and flatten,
 * extend or rotate lines and arcs. Most methods stand alone and only read the document, but the
 * PrintFaceModelline overloads create sketch planes, model curves and optionally groups, so they
 * must run inside an open transaction. Some methods chain: GetBeamWidthHeight measures
 * GetBeamSectProfile's curves, GetWindowDoorWidth(Curve, Element) orders points with
 * GetDistCurveSpt, GetArcMidpoint uses RotateTo, and GetExtensionCurve dispatches to the line and
 * arc extenders. Failures mostly come back as null, 0 or -1 rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Runtime.CompilerServices;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// 构件位置及参数判断工具类.
    /// </summary>
    public static partial class ElementGeometryTool
    {
        /// <summary>
        /// 得到梁(FamilyInstance)的截面点集.
        /// </summary>
        /// <param name="beam"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Curve> GetBeamSectProfile( FamilyInstance beam)
        {
            // Returns null, not an empty list, when the beam is null, has no swept profile, or the
            // profile is missing or read-only, so callers must test for null before counting.
            Profile theProf = null;
            if (null == beam)
                return null;
            if (!beam.HasSweptProfile())
                return null;
            SweptProfile sp = beam.GetSweptProfile();
            if (null == sp)
                return null;
            theProf = sp.GetSweptProfile();
            if (null == theProf||theProf.IsReadOnly)
                return null;
            List<Curve> dCurveList = new List<Curve>();
            // Copies the profile's curves into a List in the profile's index order.
            for (int j = 0; j < theProf.Curves.Size; ++j)//遍历每一线段
            {
                Curve curve = theProf.Curves[j];
                dCurveList.Add(curve);
            }
            return dCurveList;
        }

        /// <summary>
        /// 得到梁柱侧面中轴线及侧面的线段(过滤掉段落线及多余的线段).
        /// </summary>
        /// <param name="beam"></param>
        /// <param name="sideLines"></param>
        /// <param name="duanLines"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve GetBeamSideLines(FamilyInstance beam, out List<Curve> sideLines, out List<Curve> duanLines)
        {
            // Both out lists are created before any early return, so callers get non-null lists
            // even when the method returns null.
            sideLines = new List<Curve>();//侧面中轴线落法向量等.
            duanLines = new List<Curve>();//段落线.
            LocationCurve lc = beam.Location as LocationCurve;
            // A missing location curve, or one shorter than 0.001 internal units, ends the method
            // with null and both lists empty.
            if (null == lc || null == lc.Curve || lc.Curve.Length < 0.001)//梁中轴线存疑.
                return null;
            Curve beamCurve = lc.Curve;
            Solid ret = null;
            //1. 取出梁的实体.
            Solid soe = HMRevitAlgorithm.GetElementSolid_First(beam);
            // A plain box-shaped beam solid has six faces. Any other count is treated as a solid
            // changed by joins or cuts, and the uncut solid of the instance is used instead so the
            // edges keep the full beam shape.
            if (soe.Faces.Size == 6)
                ret = soe;
            else
                ret = HMRevitAlgorithm.GetFamilyInstanceNoCutSolid( beam);//若果没有6个面则说明有剪切，这个时候需要打开梁的关系裁切部分.
            Face maxLeftFace = null;
            double dMaxArea = 0;
            // Picks the largest face whose normal, sampled at UV(0,0), has a Z component at least
            // the tiny threshold MathTool.mmToRevit(0.1), that is, any face that is not vertical.
            // On a straight horizontal beam this is the top or bottom face. On equal areas the
            // first face found is kept.
            foreach (Face fc in ret.Faces)
            {
                if (Math.Abs(fc.ComputeNormal(new UV(0, 0)).DotProduct(XYZ.BasisZ)) >= MathTool.mmToRevit(0.1))
                {
                    double dArea = fc.Area;
                    if (dArea > dMaxArea)
                    {
                        dMaxArea = dArea;
                        maxLeftFace = fc;
                    }
                }
            }
            if (null == maxLeftFace)
                return null;
            // Sorts every edge of that face. For a straight beam, edges parallel to the beam line
            // become side lines and all others section lines. For an arc beam, arc edges are side
            // lines and all others section lines. If the beam curve is neither a line nor an arc,
            // nothing is sorted and null is returned.
            foreach (EdgeArray eda in maxLeftFace.EdgeLoops)//遍历每一条线
            {
                foreach (Edge edge in eda)
                {
                    Curve crv = edge.AsCurve();
                    if (null == crv)
                        continue;
                    // Edges that are neither lines nor arcs are replaced by the chord between
                    // their end points, so the tests below only meet lines and arcs.
                    if (!(crv is Line) && !(crv is Arc))
                        crv = Line.CreateBound(crv.GetEndPoint(0), crv.GetEndPoint(1));
                    if (beamCurve is Line)
                    {
                        Line crvLine=crv as Line;
                        Line beamLine=beamCurve as Line;;
                        if(HyLine.IsParallel(crvLine, beamLine))
                            sideLines.Add(crv);
                        else          
                            duanLines.Add(crv);
                    }
                    else if (beamCurve is Arc)
                    {
                        if(crv is Arc)
                            sideLines.Add(crv);//应该是侧线，而不是轴线.
                        else          
                            duanLines.Add(crv);
                    }
                }
            }
            // Fewer than two side lines gives null, even when section lines were found.
            Curve retCurve = null;
            if(sideLines.Count>=2)
            {
                Curve crv0=sideLines[0];
                Curve crv1=sideLines[1];
                Arc arc0=crv0 as Arc;
                if(null!=arc0)
                {
                    // An arc whose approximate length equals 2π times its radius within 0.01 is a
                    // full ring. The returned axis is then a full circle in the XY plane at the
                    // mean radius of the first two side lines; for example, radii 10 and 9 give
                    // radius 9.5. In every other case a copy of the beam's location curve is
                    // returned.
                    if( Math.Abs(arc0.ApproximateLength/arc0.Radius-Math.PI*2)<0.01)//封闭的圆环，第二条线必然不是圆环.
                    {
                        retCurve= Arc.Create(arc0.Center,(arc0.Radius+(crv1 as Arc).Radius)/2,0,Math.PI*2,XYZ.BasisX,XYZ.BasisY);
                    }
                }
                if(null==retCurve)
                    retCurve=beamCurve.Clone();
            }
            return retCurve;
        }
        /// <summary>
        /// 得到梁的宽度和高度.
        /// </summary>
        /// <param name="beam"></param>
        /// <param name="dWidth"></param>
        /// <param name="dHeight"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetBeamWidthHeight(FamilyInstance beam, out double dWidth, out double dHeight)
        {
            // Both outputs stay 0 when there is no profile.
            dWidth = 0;
            dHeight = 0;
            List<Curve> beamSect = GetBeamSectProfile(beam);
            if (beamSect != null && beamSect.Count >= 1)
            {
                // The extremes start at 0 rather than at the first point, so the measured range
                // always includes the profile origin. A profile centred on it, from X -0.5 to 0.5
                // and Y -1 to 1, gives width 1 and height 2.
                double dMinX = 0;
                double dMaxX = 0;
                double dMinY = 0;
                double dMaxY = 0;
                // Only curve end points are read, so an arc that bulges beyond its end points does
                // not widen the result.
                foreach (Curve crv in beamSect)
                {
                    XYZ ptStart = crv.GetEndPoint(0);
                    XYZ ptEnd = crv.GetEndPoint(1);
                    dMinX = Math.Min(dMinX, Math.Min(ptStart.X, ptEnd.X));
                    dMaxX = Math.Max(dMaxX, Math.Max(ptStart.X, ptEnd.X));
                    dMinY = Math.Min(dMinY, Math.Min(ptStart.Y, ptEnd.Y));
                    dMaxY = Math.Max(dMaxY, Math.Max(ptStart.Y, ptEnd.Y));
                }
                dWidth = dMaxX - dMinX;
                dHeight = dMaxY - dMinY;
            }
        }
        /// <summary>
        /// 得到曲线的某项点到起点的距离.
        /// </summary>
        /// <param name="wallcurve"></param>
        /// <param name="PtOnCurve"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetDistCurveSpt(Curve wallcurve, XYZ PtOnCurve)
        {
            // For a line this is the straight distance from the start point. For an arc it is an
            // angle in radians in [0, 2π), measured about +Z from the point's direction to the
            // start direction, so it is only comparable between points on the same arc. Any other
            // curve type returns 0.
            if (wallcurve is Line)
                return PtOnCurve.DistanceTo(wallcurve.GetEndPoint(0));
            else if (wallcurve is Arc)
            {
                XYZ center = (wallcurve as Arc).Center;
                return (PtOnCurve - center).AngleOnPlaneTo(wallcurve.GetEndPoint(0) - center, XYZ.BasisZ);
            }
            return 0;
        }
        /// <summary>
        /// 获取非内建族实体.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Solid GetElementSolid(Element element, Transform trans = null)
        {
            // A null transform is replaced by the identity so the geometry can always be passed
            // through GetTransformed.
            if (trans == null)
                trans = Transform.Identity;
            Options opt = new Options();
            opt.ComputeReferences = true;
            // Fine detail and computed references are requested, so the returned faces carry
            // references.
            opt.DetailLevel = ViewDetailLevel.Fine;
            // Only top-level geometry objects are checked. A GeometryInstance is not a Solid, so
            // solids nested inside family instances are not reached here. The first solid with at
            // least one face is returned, and null comes back when no solid has faces.
            foreach (GeometryObject geoObject in element.get_Geometry(opt).GetTransformed(trans))
            {
                Solid geomSolid = geoObject as Solid;
                if (geomSolid != null && !geomSolid.Faces.IsEmpty)
                {
                    return geomSolid;
                }
            }
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BoundingBoxXYZ GetMaxBoundingBox(List<Element> listEles)
        {
            // The extremes start at plus or minus 1e9 as sentinels, and each box replaces them
            // only where it reaches further out.
            double minZ = 1e9;
            double maxZ = -1e9;
            double minX = 1e9;
            double minY = 1e9;
            double maxX = -1e9;
            double maxY = -1e9;

            foreach (Element ele in listEles)
            {
                // Null or deleted elements, and elements without a geometry-based box, are
                // skipped.
                if (null == ele || !ele.IsValidObject)
                    continue;
                BoundingBoxXYZ bb = null;
                if (ele != null)
                {
                    // The box is taken from the element's geometry instead of its own bounding
                    // box. Its Min and Max are used as given, without applying the box transform.
                    bb = HMRevitAlgorithm.GetBoundingBox_ByGeometry(ele);//主要是关于门窗中的嵌套族的包围盒不准确
                    if (bb != null)
                    {
                        minZ = bb.Min.Z < minZ ? bb.Min.Z : minZ;
                        maxZ = bb.Max.Z > maxZ ? bb.Max.Z : maxZ;
                        minX = bb.Min.X < minX ? bb.Min.X : minX;
                        maxX = bb.Max.X > maxX ? bb.Max.X : maxX;
                        minY = bb.Min.Y < minY ? bb.Min.Y : minY;
                        maxY = bb.Max.Y > maxY ? bb.Max.Y : maxY;
                    }
                }                
            }
            // If minZ and maxZ still hold their sentinels, no element contributed and null is
            // returned. Otherwise the result is the axis-aligned box around every contributing
            // box; for example, boxes (0,0,0)-(1,1,3) and (2,-1,0)-(4,0,2) give (0,-1,0)-(4,1,3).
            if (Math.Abs(minZ - 1e9) >= 0.001 &&
                Math.Abs(maxZ + 1e9) >= 0.001)
            {
                XYZ maxPt = new XYZ(maxX, maxY, maxZ);
                XYZ minPt = new XYZ(minX, minY, minZ);
                //所有墙构建的包围盒
                BoundingBoxXYZ max_BB = new BoundingBoxXYZ();
                max_BB.Max = maxPt;
                max_BB.Min = minPt;
                return max_BB;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BoundingBoxXYZ GetMaxBoundingBox(Document document, List<ElementId> listIds)
        {
            // Ids that resolve to no element, or to a deleted one, are dropped. An empty result
            // returns null before the element overload is called.
            List<Element> listEles = new List<Element>();
            foreach (ElementId id in listIds)
            {
                Element ele = document.GetElement(id);
                if (null == ele || !ele.IsValidObject)
                    continue;
                listEles.Add(ele);
            }
            if (listEles.Count == 0)
                return null;
            return GetMaxBoundingBox(listEles);
        }
        /// <summary>
        /// 得到某元素包围盒附件的元素（即对于抗震墙柱系统在某个框架柱柱身位置处）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="document"></param>
        /// <param name="searchElement"></param>
        /// <param name="bbTransform"></param>
        /// <param name="dXOffset"></param>
        /// <param name="dYOffset"></param>
        /// <param name="dZOffset"></param>
        /// <param name="categorys"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> GetRelativeElements_ByBB<T>(Document document, Element searchElement, Transform bbTransform = null, double dXOffset = 0, double dYOffset = 0, double dZOffset = 0, List<BuiltInCategory> categorys = null) where T : Element
        {
            // The search element's own id is passed as the id to exclude, so the element never
            // appears among its own neighbours.
            BoundingBoxXYZ bb = HMRevitAlgorithm.GetBoundingBox_ByGeometry(searchElement);
            return GetRelativeElements_ByBB<T>(document, bb, searchElement.Id, bbTransform, dXOffset, dYOffset, dZOffset, categorys);
        }

        /// <summary>
        /// 获取与包围盒（变换并向外偏移后）相交的其它构件，可限定类别
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> GetRelativeElements_ByBB<T>(Document document, BoundingBoxXYZ bb, ElementId excludeId, Transform bbTransform, double dXOffset, double dYOffset, double dZOffset, List<BuiltInCategory> categorys) where T : Element
        {
            List<T> result = new List<T>();
            // A missing box gives an empty list, not null.
            if (bb == null)
            {
                return result;
            }
            // Both corners are transformed and then sorted per axis, because a rotation or mirror
            // can swap which corner is smaller. The offsets then widen the outline on each side;
            // for example, box (0,0,0)-(2,1,3) with offsets 0.5, 0.5 and 0 gives outline
            // (-0.5,-0.5,0)-(2.5,1.5,3). Negative offsets shrink the outline.
            Transform transform = bbTransform ?? Transform.Identity;
            XYZ pt1 = transform.OfPoint(bb.Min);
            XYZ pt2 = transform.OfPoint(bb.Max);
            Outline outline = new Outline(
                new XYZ(Math.Min(pt1.X, pt2.X) - dXOffset, Math.Min(pt1.Y, pt2.Y) - dYOffset, Math.Min(pt1.Z, pt2.Z) - dZOffset),
                new XYZ(Math.Max(pt1.X, pt2.X) + dXOffset, Math.Max(pt1.Y, pt2.Y) + dYOffset, Math.Max(pt1.Z, pt2.Z) + dZOffset));
            // The collector keeps only non-type elements whose bounding box meets the outline. The
            // optional category list narrows it further, and a null or empty list allows every
            // category.
            FilteredElementCollector collector = new FilteredElementCollector(document).WhereElementIsNotElementType().WherePasses(new BoundingBoxIntersectsFilter(outline));
            if (categorys != null && categorys.Count > 0)
            {
                collector.WherePasses(new ElementMulticategoryFilter(categorys));
            }
            foreach (Element element in collector)
            {
                // Elements that are not of type T, and the excluded id, are dropped after
                // collection.
                if (element is T item && element.Id != excludeId)
                {
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取墙底部面的边界轮廓(考虑到多个独立的板的情况)
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<CurveLoop> GetWallBottomCurveLoops(Wall wall)
        {
            // Returns null when the wall has no solid; otherwise returns a list, which may be
            // empty.
            Solid wallSolid=HMRevitAlgorithm.GetElementSolid_First(wall);
            if(null==wallSolid)
                return null;
            //得到墙体标高.
            BoundingBoxXYZ wallBB=wallSolid.GetBoundingBox();
            // The elevation is the Z of the solid box's minimum corner after the box transform,
            // that is, the lowest point of the wall.
            double dElevation=wallBB.Transform.OfPoint(wallBB.Min).Z;
            List<CurveLoop> listLoops=new List<CurveLoop>();
            //找到墙体底部面.
            foreach (Face fc in wallSolid.Faces)
            {
                // A face counts as downward when its normal at UV(0,0) is within 0.1 of -Z.
                if(fc.ComputeNormal(new UV(0,0)).IsAlmostEqualTo(-XYZ.BasisZ,0.1))
                {
                    // Any exception on a face is swallowed. Because the catch wraps the whole loop
                    // over edge loops, a failure drops that loop and every later loop of the same
                    // face, while other faces still run.
                    try
                    {
                        foreach(EdgeArray ea in fc.EdgeLoops)//根据边界线得面.
                        {
                            // A loop counts as the bottom only if its first edge starts within 1
                            // mm of the wall's lowest elevation. Downward faces higher up, such as
                            // the underside above an opening, are skipped.
                            if(Math.Abs(ea[0].AsCurve().GetEndPoint(0).Z-dElevation)>MathTool.mmToRevit(1))//当此线不是底部边界线，则视为其他线.
                                continue;
                            List<Curve> bottomLaOutLines=new List<Curve>();
                            foreach(Edge edge in ea)
                            {
                                // Edges are taken in the orientation that follows the face, so
                                // consecutive curves join end to start for CurveLoop.Create.
                                Curve cv= edge.AsCurveFollowingFace(fc);
                                if(null!=cv)
                                    bottomLaOutLines.Add(cv);
                            }
                            //转换为面.
             
                            CurveLoop wallBottomLoop= CurveLoop.Create(bottomLaOutLines);
                            // Only closed loops are kept, so a wall with several separate bottom
                            // pieces returns one loop for each.
                            if(null!=wallBottomLoop&&!wallBottomLoop.IsOpen())
                            {
                                listLoops.Add(wallBottomLoop);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        
                    }
                    
                }
            }
            return listLoops;
        }

        /// <summary>
        /// 获取墙上插入的元素(门窗、洞等,这个方法有重大bug：很多构件不是墙的嵌入构件，而是被铺在墙上的构件，不应该都计算到一起).
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Element> GetWallInserts(Wall wall)
        {
            List<Element> listReturn = new List<Element>();
            // FindInserts is asked for rectangular openings but not for shadows, embedded walls or
            // shared embedded inserts.
            foreach (ElementId etId in wall.FindInserts(true, false, false, false))
            {
                Element wallInsert = wall.Document.GetElement(etId);
                // Keeps only family instances and openings, and only those with no host or with
                // this wall as host; inserts hosted elsewhere are skipped.
                if (wallInsert is FamilyInstance || wallInsert is Opening)
                {

                    if (wallInsert is FamilyInstance)
                    {
                        FamilyInstance fi = wallInsert as FamilyInstance;
                        if (null != fi.Host && !fi.Host.Id.Equals(wall.Id))
                            continue;//当筛选出非本墙构件时，因不是本文要寻找的构件.
                    }
                    else
                    {
                        Opening fi = wallInsert as Opening;
                        if (null != fi.Host && !fi.Host.Id.Equals(wall.Id))
                            continue;//当筛选出非本墙构件时，因不是本文要寻找的构件.                       
                    }
                    listReturn.Add(wallInsert);
                }
            }
            return listReturn;
        }

        /// <summary>
        /// 得到墙的真实底部标高值.
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetWallRealBottomZval(Wall wall)
        {
            try
            {
                // The bottom is the base constraint level's elevation plus the base offset. Any
                // failure, such as a missing level or parameter, returns 0, which is also a valid
                // elevation, so callers cannot tell the two apart.
                Document doc = wall.Document;
                #region 准备
                ElementId baseId = Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(wall, BuiltInParameter.WALL_BASE_CONSTRAINT) as ElementId;
                Level levelT = doc.GetElement(baseId) as Level; //底部标高
                double offsetT = (double)Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(wall, BuiltInParameter.WALL_BASE_OFFSET);//底部偏移
                return levelT.Elevation + offsetT;
                #endregion
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// 得到墙的真实顶部标高值.
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetWallRealTopZval(Wall wall)
        {
            try
            {
                Document doc = wall.Document;
                #region 如果启用顶部约束
                // When the top constraint parameter resolves to an element, the top is that
                // level's elevation plus the top offset.
                ElementId baseIdT = Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(wall, BuiltInParameter.WALL_HEIGHT_TYPE) as ElementId;
                if (null != doc.GetElement(baseIdT))
                {
                    Level levelT = doc.GetElement(baseIdT) as Level; //顶部标高
                    double offsetT = (double)Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(wall, BuiltInParameter.WALL_TOP_OFFSET);//顶部距离
                    return levelT.Elevation + offsetT;
                }
                #endregion

                #region 未启用顶部约束
                // Otherwise the top is the base level's elevation plus the unconnected height; for
                // example, a base level at 3 with height 10 gives 13.
                ElementId baseId = Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(wall, BuiltInParameter.WALL_BASE_CONSTRAINT) as ElementId;
                Level level = doc.GetElement(baseId) as Level; //底部标高
                double heightT = (double)Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(wall, BuiltInParameter.WALL_USER_HEIGHT_PARAM);//墙高度
                return level.Elevation + heightT;
                #endregion
            }
            catch (Exception)
            {
                // Any failure returns 0, as for the bottom.
                return 0;
            }
        }

        /// <summary>
        /// 获取墙上开洞构件(门窗+一般洞)
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Element> GetWallWindoors(Wall wall)
        {
            List<Element> listReturn = new List<Element>();
            // Rectangular openings are included in the search.
            foreach (ElementId etId in wall.FindInserts(true, false, false, false))
            {
                // Elements that are not family instances are checked as openings. An opening is
                // kept only if it has a category, has no host or this wall as host, and has one of
                // two fixed category ids.
                FamilyInstance wallInsert = wall.Document.GetElement(etId) as FamilyInstance;
                if (null == wallInsert)
                {
                    Opening op=wall.Document.GetElement(etId) as Opening;
                    if(null!=op&&null!=op.Category)
                    {
                        int op_categoryId=op.Category.Id.IntegerValue;
                        if((op.Host==null||op.Host.Id.Equals(wall.Id))&&(op_categoryId.Equals(-2000997)||op_categoryId.Equals(-2000999))
                        )
                        listReturn.Add(op);
                    }
                }
                else if (null!=wallInsert&&null!=wallInsert.Category)
                {
                    // Family instances are kept when they are unhosted or hosted by this wall and
                    // are in the Doors or Windows category.
                    int categoryId=wallInsert.Category.Id.IntegerValue;
                    if (wallInsert.Host==null||wallInsert.Host.Id.Equals(wall.Id))
                    {
                        if (categoryId.Equals((int)BuiltInCategory.OST_Doors)||
                            categoryId.Equals((int)BuiltInCategory.OST_Windows))
                        {
                            listReturn.Add(wallInsert);
                        }
                    }
                }
            }
            return listReturn;
        }

        /// <summary>
        /// 得到某墙上插入的门.
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<FamilyInstance> GetWallDoors(Wall wall)
        {
            List<FamilyInstance> listReturn = new List<FamilyInstance>();
            // Unlike GetWallWindoors, this search does not request rectangular openings. It
            // returns only family instances in the Doors category that have no host or this wall
            // as host.
            foreach (ElementId etId in wall.FindInserts(false, false, false, false))
            {
                FamilyInstance wallInsert = wall.Document.GetElement(etId) as FamilyInstance;
                if (wallInsert == null || wallInsert.Category == null)
                {
                    continue;
                }
                else
                {
                    if (wallInsert.Host == null || wallInsert.Host.Id.Equals(wall.Id))
                    {
                        if (wallInsert.Category.Id.IntegerValue.Equals((int)BuiltInCategory.OST_Doors))
                        {
                            listReturn.Add(wallInsert);
                        }
                    }
                }
            }
            return listReturn;
        }
      
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetWindowDoorHeight(FamilyInstance windoor)
        {
            // Tries the type's door height, then the type's casework height, then the instance
            // parameter named OpeningHeight, then the type's rough height. The first non-null
            // value wins and is cast straight to double; -1 is returned when none is found.
            object height = Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.DOOR_HEIGHT);
            if (null==height) height= Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.CASEWORK_HEIGHT);
            if (null==height) height= Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.CASEWORK_HEIGHT);
            if (null==height) height= Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.CASEWORK_HEIGHT);
            if (null==height) height= Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.CASEWORK_HEIGHT);
            if (null==height) height= Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.CASEWORK_HEIGHT);
            if (null==height) height = Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor, "OpeningHeight");
            if (null==height) height= Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.FAMILY_ROUGH_HEIGHT_PARAM);
            if (null==height) return -1.0;
            return (double)height;
        }
        /// <summary>
        /// 得到门窗的宽度(该方法适用于计算墙中门窗的宽度，如果是在楼板中的特殊情况需要考虑).
        /// </summary>
        /// <param name="windoor"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetWindowDoorWidth(FamilyInstance windoor)
        {
            // A null instance gives -1.
            if(null!=windoor)
            {
                // Tries the type's door width, then the type's casework width, then the instance
                // parameter with the Chinese opening-width name, then the type's rough width. The
                // first non-null value wins, and -1 means none was found.
                object width = Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.DOOR_WIDTH);
                if (null==width) width = Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.DOOR_WIDTH);
                if (null==width) width= Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.CASEWORK_WIDTH);
                if (null==width) width = Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.CASEWORK_WIDTH);
                if (null==width) width = Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.CASEWORK_WIDTH);
                if (null==width) width = Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.CASEWORK_WIDTH);
                if (null==width) width = Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor,"洞口宽度");
                if (null==width) width= Sollanix.QUAMEVIK.ToolKit.Revit.RevitParameterOperator.GetElementParamterValue(windoor.Symbol, BuiltInParameter.FAMILY_ROUGH_WIDTH_PARAM);
                if(null==width) return -1.0;
                return (double)width;
            }
            return -1.0;
        }

        /// <summary>
        /// 得到插入到线上的门窗构件的宽度(主要用于计算墙洞口排除宽度前的长度).
        /// </summary>
        /// <param name="wallcurve"></param>
        /// <param name="windoor"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetWindowDoorWidth(Curve wallcurve, Element windoor)
        {
            // Projects every geometry point of the insert onto the wall curve and tags it with its
            // position from GetDistCurveSpt: length from the start for a line, or an angle for an
            // arc.
            List<XYZ> ptsOnGeometry = HMRevitAlgorithm.GetGeometryAsPts( windoor);//窗线的端点.
            List<Tuple<XYZ, double>> tuppts = new List<Tuple<XYZ, double>>();
            foreach (XYZ pt in ptsOnGeometry)
            {
                XYZ ptProj = wallcurve.Project(pt).XYZPoint;
                double dInter = GetDistCurveSpt(wallcurve, ptProj);//因为曲线不一定是由line构成，这种方法不是很准确.
                tuppts.Add(new Tuple<XYZ, double>(ptProj, dInter));
            }
            // Sorting by that position puts the two outermost projections at the ends of the list.
            tuppts.Sort(delegate (Tuple<XYZ, double> first, Tuple<XYZ, double> second)
            {
                return first.Item2.CompareTo(second.Item2);
            });

            // With no geometry points the width is 0.
            if (tuppts.Count == 0)
                return 0;
            // The result is the straight distance between the outermost projections, so on an arc
            // it is the chord, not the arc length. For example, on a line from (0,0,0) to
            // (10,0,0), points projecting to X 2, 3 and 4.5 give 2.5.
            return tuppts[0].Item1.DistanceTo(tuppts[tuppts.Count-1].Item1);
        }
        /// <summary>
        /// 利用group打印face边界线(作为模型线打印).
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="curveLoop"></param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PrintFaceModelline(Document curDoc, CurveLoop curveLoop)
        {
            // The loop's curves are copied into a CurveArray because NewModelCurveArray takes that
            // type.
            CurveArray crvArray = new CurveArray();
            foreach (Curve c in curveLoop)
            {
                crvArray.Append(c);

            }
            // The sketch plane comes from the loop's own plane, so the loop must be planar. A
            // group of the new model curves is always created.
            SketchPlane sp = SketchPlane.Create(curDoc, curveLoop.GetPlane());
            ModelCurveArray cv = curDoc.Create.NewModelCurveArray(crvArray, sp);
            List<ElementId> listIds=new List<ElementId>();
            foreach (ModelCurve mc in cv)
            {
                listIds.Add(mc.Id);
            }
            curDoc.Create.NewGroup(listIds);
        }

        /// <summary>
        /// 打印一个面的边界线(作为模型线打印).
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="face"></param>
        /// <param name="bCreateGroup">false:不创建组，true：创建组（便于组的管理）</param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PrintFaceModelline(Document curDoc, Face face , bool bCreateGroup = false)
        {
            // Each edge loop gets its own sketch plane, built from the face normal and the point
            // at UV(0,0), so this suits planar faces. Edges shorter than 1 mm are left out.
            List<ElementId> listIds = new List<ElementId>();
            foreach (EdgeArray ea in face.EdgeLoops)
            {
                CurveArray crvArray = new CurveArray();
                foreach (Edge et in ea)
                {
                    Curve crv = et.AsCurve();
                    if (crv.Length >= MathTool.mmToRevit(1))
                        crvArray.Append(crv);
                }
                Plane pl = curDoc.Application.Create.NewPlane(face.ComputeNormal(new UV(0, 0)), face.Evaluate(new UV(0, 0)));
                SketchPlane sp = SketchPlane.Create(curDoc, pl);
                ModelCurveArray cv = curDoc.Create.NewModelCurveArray(crvArray, sp);
                foreach (ModelCurve mc in cv)
                {
                    listIds.Add(mc.Id);
                }
            }
            // Ids from every loop are collected, and a single group is created only when
            // requested.
            if(bCreateGroup)
                curDoc.Create.NewGroup(listIds);
        }

        /// <summary>
        /// 根据一堆曲线和normal绘制模型线.
        /// </summary>
        /// <param name="curDoc"></param>
        /// <param name="normal"></param>
        /// <param name="curves"></param>
        /// <param name="bCreateGroup"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PrintFaceModelline(Document curDoc, XYZ normal, List<Curve> curves, bool bCreateGroup = false)
        {
            // An empty list draws nothing. Otherwise the plane passes through the start of the
            // first curve with the given normal, so all curves should lie in that plane.
            if (curves.Count ==0)
                return;
            CurveArray crvArray = new CurveArray();
            foreach (Curve c in curves)
            {
                crvArray.Append(c);
            }
            XYZ pointOnPlane = curves[0].GetEndPoint(0);
            Plane pl = curDoc.Application.Create.NewPlane(normal, pointOnPlane);
            SketchPlane sp = SketchPlane.Create(curDoc, pl);
            ModelCurveArray cv =curDoc.Create.NewModelCurveArray(crvArray,sp);
            if (bCreateGroup)
            {
                List<ElementId> listIds = new List<ElementId>();
                foreach (ModelCurve mc in cv)
                {
                    listIds.Add(mc.Id);
                }
                curDoc.Create.NewGroup(listIds);
            }
        }
        /// <summary>
        /// 将给定的曲线转换为Z轴为0的曲线（比如arc将Z轴值替换为0，线将端点Z值替换为0）
        /// </summary>
        /// <param name="curve"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve Get2DCurve(Curve curve)
        {
            try
            {
                // A line keeps its X and Y and gets Z 0. A line that collapses to a point, such as
                // a vertical one, cannot be created and yields null.
                if (curve is Line) {
                    Line slaveLine = curve as Line;
                    XYZ ptStart = slaveLine.GetEndPoint(0);
                    ptStart = new XYZ(ptStart.X, ptStart.Y, 0);
                    XYZ ptEnd = slaveLine.GetEndPoint(1);
                    ptEnd = new XYZ(ptEnd.X, ptEnd.Y, 0);
                    try
                    {
                        return Line.CreateBound(ptStart, ptEnd);
                    }
                    catch
                    {
                        return null;
                    }
                }
                else if (curve is Arc) {
                    Arc arc = curve as Arc;
                    // An arc whose centre already lies within 0.001 of Z 0 is returned unchanged.
                    if (Math.Abs(arc.Center.Z)> 0.001) {
                        // A bound arc is rebuilt through three flattened points: the start, the
                        // point at the mid parameter, and the end.
                        if (arc.IsBound)
                        {
                            XYZ P0 = arc.GetEndPoint(0);
                            P0 = new XYZ(P0.X, P0.Y, 0);
                            double pm1 = arc.GetEndParameter(0);
                            double pm2 = arc.GetEndParameter(1);
                            XYZ pm = arc.Evaluate((pm1 + pm2) / 2, false);
                            pm = new XYZ(pm.X, pm.Y, 0);
                            XYZ P1 = arc.GetEndPoint(1);
                            P1 = new XYZ(P1.X, P1.Y, 0);
                            try { return Arc.Create(P0, P1, pm); }
                            catch { return null; }
                        }
                        // An unbound arc becomes a full circle of the same radius around the
                        // flattened centre, drawn in the XY plane.
                        XYZ origin = new XYZ(1, 0, 0);
                        XYZ center = new XYZ(arc.Center.X, arc.Center.Y, 0);
                        return Arc.Create(center, arc.Radius, 0, 2 * Math.PI, origin, XYZ.BasisY);
                    }
                    return arc;
                }
                // Curve types other than lines and arcs give null, and so does any exception.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
            
        }

        /// <summary>
        /// 得到2维转换后的曲线.
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="elevation"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve Get2DCurve(Curve curve,double elevation)
        {
            // Works like the overload above, but points move to the given elevation instead of 0.
            // An arc is left as it is when its centre already lies within 0.001 of that elevation.
            try
            {
                if (curve is Line) {
                    Line slaveLine = curve as Line;
                    XYZ ptStart = slaveLine.GetEndPoint(0);
                    ptStart = new XYZ(ptStart.X, ptStart.Y, elevation);
                    XYZ ptEnd = slaveLine.GetEndPoint(1);
                    ptEnd = new XYZ(ptEnd.X, ptEnd.Y, elevation);
                    try
                    {
                        return Line.CreateBound(ptStart, ptEnd);
                    }
                    catch
                    {
                        return null;
                    }
                }
                else if (curve is Arc) {
                    Arc arc = curve as Arc;
                    if (Math.Abs(arc.Center.Z - elevation)> 0.001) {
                        if (arc.IsBound)
                        {
                            XYZ P0 = arc.GetEndPoint(0);
                            P0 = new XYZ(P0.X, P0.Y, elevation);
                            double pm1 = arc.GetEndParameter(0);
                            double pm2 = arc.GetEndParameter(1);
                            XYZ pm = arc.Evaluate((pm1 + pm2) / 2, false);
                            pm = new XYZ(pm.X, pm.Y, elevation);
                            XYZ P1 = arc.GetEndPoint(1);
                            P1 = new XYZ(P1.X, P1.Y, elevation);
                            try { return Arc.Create(P0, P1, pm); }
                            catch { return null; }
                        }
                        XYZ origin = new XYZ(1, 0, 0);
                        XYZ center = new XYZ(arc.Center.X, arc.Center.Y, elevation);
                        // The end angle is a full turn, so the result is a full circle.
                        return Arc.Create(center, arc.Radius, 0, 6.28318530717959, origin, XYZ.BasisY);
                    }
                    return arc;
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
            
        }

        /// <summary>
        /// 求圆弧的中点.
        /// </summary>
        /// <param name="arc"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ GetArcMidpoint(Arc arc)
        {
            XYZ norm0 = arc.Normal;
            XYZ point = arc.GetEndPoint(0);
            XYZ point2 = arc.GetEndPoint(1);
            XYZ center = arc.Center;
            // Works in the XY plane. When the arc normal points down, start and end are swapped so
            // that the sweep from point to point2 runs counterclockwise about +Z.
            if (norm0.Z < 0d)
            {
                XYZ xyz3 = point;
                point = point2;
                point2 = xyz3;
            }
            XYZ xyz4 = point - center;
            double length = xyz4.GetLength();
            XYZ normalize = xyz4.Normalize();
            // Both angles are measured from +X about +Z in [0, 2π). If the start angle exceeds the
            // end angle, the arc crosses +X, so 2π is subtracted to keep the sweep positive. For
            // example, a start at 350° and an end at 10° become -10° and 10°, a half sweep of 10°.
            double num2 = XYZ.BasisX.AngleOnPlaneTo(point - center, XYZ.BasisZ);
            double num3 = XYZ.BasisX.AngleOnPlaneTo(point2 - center, XYZ.BasisZ);
            if (num2 > num3)
            {
                num2 -= 2 * Math.PI;
            }
            double angle = (num3 - num2) / 2.0;
            // The start direction is rotated by half the sweep and scaled back to the radius. With
            // the example above, 350° plus 10° gives the point at 0°.
            XYZ pt2 = ElementGeometryTool.RotateTo(normalize, angle, XYZ.BasisZ).Normalize();
            XYZ result = center + pt2 * length;
            return result;

        }
        /// <summary>
        /// 旋转,参考wpf TransformPoint的实现.
        /// </summary>
        /// <param name="xyz0"></param>
        /// <param name="angle"></param>
        /// <param name="axis"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XYZ RotateTo(XYZ xyz0, double angle, XYZ axis)
        {
            // Rotates about an axis through the origin, so a direction vector is turned without
            // being moved. The angle is in radians.
            return Transform.CreateRotationAtPoint(axis, angle, new XYZ(0, 0, 0)).OfPoint(xyz0);
        }

        /// <summary>
        /// 移动点
        /// </summary>
        /// <param name="point">要移  动的点</param>
        /// <param name="transform">一个仿射变换矩阵</param>
        /// <returns>移动后的点</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XYZ TransformPoint(XYZ point, Transform transform)
        {
            //初始征点坐标
            double x = point.X;
            // Applies the transform as x·BasisX + y·BasisY + z·BasisZ + Origin, the same affine
            // mapping as Transform.OfPoint.
            double y = point.Y;
            double z = point.Z;
            //获取仿射变矩阵
            XYZ BasisX = transform.BasisX;
            XYZ BasisY = transform.BasisY;
            XYZ BasisZ = transform.BasisZ;
            XYZ offset = transform.Origin;
            //按矩阵进行变换
            double newx = x * BasisX.X + y * BasisY.X + z * BasisZ.X + offset.X;
            double newy = x * BasisX.Y + y * BasisY.Y + z * BasisZ.Y + offset.Y;
            double newz = x * BasisX.Z + y * BasisY.Z + z * BasisZ.Z + offset.Z;
            return new XYZ(newx, newy, newz);
        }

        /// <summary>
        /// 得到在左右端点延伸一定距离的线(线可以是弧线，直线,没有属性curve).
        /// </summary>
        /// <param name="curve"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Curve GetExtensionCurve(this Curve curve, double start_extension, double end_extension)
        {
            // Lines and arcs are extended by their own helpers; any other curve type gives null.
            if (curve is Line)
                return GetExtensionLine(curve as Line, start_extension, end_extension);
            else if (curve is Arc)
                return GetExtensionCurveArc(curve as Arc, start_extension, end_extension);
            return null;
        }
        /// <summary>
        /// 得到在左右端点延伸一定距离的线(使用line).
        /// </summary>
        /// <param name="line"></param>
        /// <param name="startExtension"></param>
        /// <param name="endExtension"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Line GetExtensionLine(Line line, double startExtension, double endExtension)
        {
            // The start moves back and the end moves forward along the unit direction, so negative
            // values shorten the line. For example, (0,0,0)-(10,0,0) with 1 and 2 gives
            // (-1,0,0)-(12,0,0). The result is null whenever ParamsHelper.SafeCreateCurve returns
            // something that is not a Line.
            XYZ lineStart = line.GetEndPoint(0);
            XYZ lineEnd = line.GetEndPoint(1);
            var direction = (lineEnd - lineStart).Normalize();
            var start = lineStart - direction * startExtension;
            var end = lineEnd + direction * endExtension;
            return ParamsHelper.SafeCreateCurve(start,end) as Line;
        }
        /// <summary>
        /// 得到在左右端点延伸一定距离的弧线(使用arc).
        /// </summary>
        /// <param name="arc"></param>
        /// <param name="start_extension"></param>
        /// <param name="end_extension"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Arc GetExtensionCurveArc(Arc arc, double start_extension, double end_extension)
        {
            // A null arc gives null. An unbound arc is returned as it is, without extension.
            if (null == arc)
            {
                return null;
            }
            if (!arc.IsBound)
            {
                return arc;
            }
            double dStartPm = arc.GetEndParameter(0);
            double dEndPm = arc.GetEndParameter(1);
            XYZ center = arc.Center;
            double dRadius = arc.Radius;
            Arc retArc = arc;

            // Lengths along the arc become angles by dividing by the radius; for example, radius 5
            // with start extension 1 moves the start angle back by 0.2 rad.
            double dStartAngleAdjust = start_extension / dRadius;
            double dEndAngleAdjust = end_extension / dRadius;

            double dAngleStart = dStartPm - dStartAngleAdjust;
            double dAngleEnd = dEndPm + dEndAngleAdjust;
            // The new arc keeps the centre, the radius and the arc's own X and Y directions, with
            // the end parameters used as angles in that frame. If creation fails, the original arc
            // is returned.
            retArc = ParamsHelper.SafeCreateCurve(center, dRadius, dAngleStart, dAngleEnd, arc.XDirection, arc.YDirection) as Arc;
           
            if (null != retArc)
            {
                return retArc;
            }
            return arc;
        }

    }
}
