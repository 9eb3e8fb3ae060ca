/*
 * Answers geometric questions about Revit elements: vertical extents, top and bottom horizontal
 * faces, plan-view overlap, and which element in a list sits highest or lowest. Most routines
 * first get one Solid per element through GetSoildByElement, then triangulate its faces and read
 * vertex Z values or XY outlines. The ModelCheckItem overloads skip that work and read the
 * precomputed OriginalSolid and OriBox instead. The Z-band checks use a tolerance of
 * MathTool.mmToRevit(1)/1000, and CheckIsIntersection widens its band by a further mmToRevit(30)
 * on each side before comparing outlines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Point = System.Windows.Point;

namespace Sollanix.ModBIM.CivilModel.ModelFixing
{
    public class ElementSoildProcess
    {

        /// <summary>
        /// Returns true when the top of cElement lies outside a narrow band around the top (isTop)
        /// or bottom face level of sElement, and false when it falls inside that band. For example,
        /// with s = 10.0 and cZMax = 10.0 the result is false, while cZMax = 10.5 gives true. Both
        /// Z values come from triangulating each solid's faces, and a missing solid yields Z = 0.
        /// </summary>
        public static bool CheckIsCoincide(Element sElement, Element cElement, bool isTop)
        {
            bool rst = false;
            PositionFunction func = new PositionFunction();
            Solid sSolid = ElementSoildProcess.GetSoildByElement(sElement);
            Solid cSolid = ElementSoildProcess.GetSoildByElement(cElement);
            double sZMax = ElementSoildProcess.GetZMaxBySoild(sSolid);
            double sZMin = ElementSoildProcess.GetZMinBySoild(sSolid);
            double cZMax = GetZMaxBySoild(cSolid);
            double s;
            if (isTop)
            {
                s = sZMax;
            }
            else
            {
                s = sZMin;
            }
            // The band is s minus and plus one thousandth of mmToRevit(1), so only a near-exact
            // match counts as inside.
            if(cZMax < s-Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(1)/1000 || cZMax > s + Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(1) / 1000)
            {
                rst = true;
            }
            return rst;
        }

        /// <summary>
        /// Same test as the Element overload, but the Z values are read from the items' precomputed
        /// OriBox bounding boxes rather than from triangulated faces.
        /// </summary>
        public static bool CheckIsCoincide(ModelCheckItem sElement, ModelCheckItem cElement, bool isTop)
        {
            bool rst = false;
            PositionFunction func = new PositionFunction();
            Solid sSolid = sElement.OriginalSolid;
            Solid cSolid = cElement.OriginalSolid;
            double sZMax = sElement.OriBox.Max.Z;
            double sZMin = sElement.OriBox.Min.Z;
            double cZMax = cElement.OriBox.Max.Z;
            double s;
            if (isTop)
            {
                s = sZMax;
            }
            else
            {
                s = sZMin;
            }
            if (cZMax < s - Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(1) / 1000 || cZMax > s + Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(1) / 1000)
            {
                rst = true;
            }
            return rst;
        }

        /// <summary>
        /// Linear scan that matches on ElementId and stops at the first hit; an empty list returns
        /// false.
        /// </summary>
        public static bool checkIsContain(IList<Element> elements, Element oriElement)
        {
            bool isInList = false;
            foreach (Element e in elements)
            {
                if (e.Id == oriElement.Id)
                {
                    isInList = true;
                    break;
                }
            }
            return isInList;
        }
        /// <summary>
        /// Returns true when cElement's highest horizontal face overlaps sElement's lowest
        /// horizontal face in plan, but only after checking that cElement's top Z lies within
        /// sElement's Z range widened by mmToRevit(30) plus the tolerance on both sides. Outside
        /// that range, or when either solid has no horizontal face, the result is false.
        /// </summary>
        public static bool CheckIsIntersection(Element sElement, Element cElement)
        {
            bool rst = false;

            double sMaxZ;
            double sMinZ;
            double cMaxZ;
            PositionFunction func = new PositionFunction();
            Solid sSolid = ElementSoildProcess.GetSoildByElement(sElement);
            Solid cSolid = ElementSoildProcess.GetSoildByElement(cElement);
            sMaxZ = ElementSoildProcess.GetZMaxBySoild(sSolid);
            sMinZ = ElementSoildProcess.GetZMinBySoild(sSolid);
            cMaxZ = ElementSoildProcess.GetZMaxBySoild( cSolid);

           if (cMaxZ >= sMinZ - Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(30)- Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(1) / 1000 
                    && cMaxZ <= sMaxZ + Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(30) + Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(1) / 1000)
            {
                // The false flag selects the lowest horizontal face of sElement, and true selects
                // the highest horizontal face of cElement.
                Face aTopFace = ElementSoildProcess.GetTopOrBottomFace(sSolid, false);
                Face bBottomFace = ElementSoildProcess.GetTopOrBottomFace(cSolid, true);
                if (aTopFace != null && bBottomFace != null)
                {
                    ArrayList apArray = ElementSoildProcess.GetPointArrayForAntiClock(aTopFace);
                    ArrayList bpArray = ElementSoildProcess.GetPointArrayForAntiClock(bBottomFace);
                    Mesh bmesh = bBottomFace.Triangulate();
                    if (bmesh != null)
                    {
                        // Z is dropped here, so the test is purely in plan: if any triangulation
                        // vertex of cElement's face lies inside sElement's outline, the two are
                        // treated as intersecting.
                        foreach (XYZ point in bmesh.Vertices)
                        {
                            Point s = new Point(point.X, point.Y);
                            if (func.PtInPolygon(s, apArray, apArray.Count))
                            {
                                rst = true;
                                break;
                            }
                        }
                    }
                    // Vertex containment misses cases where the outlines cross without either
                    // containing a vertex of the other, so an edge-crossing test runs as a
                    // fallback.
                    if (!rst)
                    {
                        rst = func.IntersectPolygonPolygon(bpArray,apArray);
                    }
                }
            }
            return rst;
        }

        /// <summary>
        /// Delegates to the toolkit's face/solid test, passing the precomputed solids and boxes.
        /// </summary>
        public static bool CheckIsIntersection(ModelCheckItem sElement, ModelCheckItem cElement)
        {
            return Sollanix.QUAMEVIK.ToolKit.Revit.ElementCommonFunc.CheckFaceIntersectWithSolid(sElement.OriginalSolid, cElement.OriginalSolid, sElement.OriBox, cElement.OriBox);
        }


        /// <summary>
        /// The passed options are used only to read the instance's placement transform. The
        /// original (untransformed family) geometry is then fetched at Fine detail, moved by that
        /// transform, and reduced to its first solid that has faces. A null instance gives null.
        /// </summary>
        public static Solid GetInstanceOriginalGeometry(FamilyInstance familyInstance,Options options)
        {
            if (familyInstance == null)
            {
                return null;
            }
            Transform trans = TransComm.GetTransform(familyInstance.get_Geometry(options));
            Options op = new Options();
            op.DetailLevel = ViewDetailLevel.Fine;
            GeometryElement geometryElem = familyInstance.GetOriginalGeometry(op).GetTransformed(trans);
            return GetSolids(geometryElem);
        }

        /// <summary>
        /// Returns the element whose solid has the greatest top Z, or null for an empty list. The
        /// comparison is strict, so on a tie the earliest element is kept. An element without a
        /// solid scores 0.
        /// </summary>
        public static Element GetMaxZElement(IList<Element> eElements)
        {
            Element oElement = null;
            double maxZ;
            Element zElement;
            if (eElements.Count > 0)
            {
                oElement = eElements[0];
                double oMaxZ = ElementSoildProcess.GetZMaxBySoild(ElementSoildProcess.GetSoildByElement(oElement));
                for (int i = 0; i < eElements.Count; i++)
                {
                    zElement = eElements[i];
                    maxZ = ElementSoildProcess.GetZMaxBySoild(ElementSoildProcess.GetSoildByElement(zElement));
                    if (oMaxZ < maxZ)
                    {
                        oMaxZ = maxZ;
                        oElement = zElement;
                    }
                }
            }
            return oElement;
        }


        /// <summary>
        /// Same selection as the Element overload, using OriBox.Max.Z; ties keep the earliest item
        /// and an empty list gives null.
        /// </summary>
        public static ModelCheckItem GetMaxZElement(IList<ModelCheckItem> eElements)
        {
            ModelCheckItem oElement = null;
            double maxZ;
            ModelCheckItem zElement;
            if (eElements.Count > 0)
            {
                oElement = eElements[0];
               
                double oMaxZ = oElement.OriBox.Max.Z;
                for (int i = 0; i < eElements.Count; i++)
                {
                    zElement = eElements[i];
                    maxZ = zElement.OriBox.Max.Z;
                    if (oMaxZ < maxZ)
                    {
                        oMaxZ = maxZ;
                        oElement = zElement;
                    }
                }
            }
            return oElement;
        }


        /// <summary>
        /// Mirror of GetMaxZElement: picks the lowest bottom Z, keeps the first element on ties,
        /// and returns null for an empty list.
        /// </summary>
        public static Element GetMinZElement(IList<Element> eElements)
        {
            Element oElement;
            if (eElements.Count > 0)
            {
                oElement = eElements[0];
                double oMinZ = ElementSoildProcess.GetZMinBySoild(ElementSoildProcess.GetSoildByElement(oElement));
                double minZ;
                Element zElement;
                for (int i = 0; i < eElements.Count; i++)
                {
                    zElement = eElements[i];
                    minZ = ElementSoildProcess.GetZMinBySoild(ElementSoildProcess.GetSoildByElement(zElement));
                    if (oMinZ > minZ)
                    {
                        oMinZ = minZ;
                        oElement = zElement;
                    }
                }
            }
            else
            {
                oElement = null;
            }
            return oElement;
        }

        /// <summary>
        /// Uses OriBox.Min.Z for the comparison; ties keep the earliest item.
        /// </summary>
        public static ModelCheckItem GetMinZElement(IList<ModelCheckItem> eElements)
        {
            ModelCheckItem oElement;
            if (eElements.Count > 0)
            {
                oElement = eElements[0];
                double oMinZ = oElement.OriBox.Min.Z;
                double minZ;
                ModelCheckItem zElement;
                for (int i = 0; i < eElements.Count; i++)
                {
                    zElement = eElements[i];
                    minZ = zElement.OriBox.Min.Z;
                    if (oMinZ > minZ)
                    {
                        oMinZ = minZ;
                        oElement = zElement;
                    }
                }
            }
            else
            {
                oElement = null;
            }
            return oElement;
        }

        /// <summary>
        /// 以逆时针顺序返回传入面的顶点
        /// </summary>
        /// <param name="slabBottomFace">The slab bottom face.</param>
        /// <returns>ArrayList.</returns>
        public static ArrayList GetPointArrayForAntiClock(Face slabBottomFace)
        {
            // The list holds System.Windows.Point values projected to XY. It stays empty when the
            // face or its mesh is null.
            ArrayList vList = new ArrayList();

            if (null != slabBottomFace)
            {
                Mesh mesh = slabBottomFace.Triangulate();

                if (null != mesh)
                {
                    foreach (XYZ point in mesh.Vertices)
                    {
                        Point p = new Point(point.X, point.Y);
                        vList.Add(p);
                    }

                    // The indexing below expects the mesh to have at least two vertices.
                    Point p1, p2, p3;

                    p1 = (Point)vList[0];
                    p2 = (Point)vList[1];
                    p3 = (Point)vList[vList.Count - 1];

                    // Shoelace sum: twice the signed area, computed as the sum of y_i·(x_{i-1} −
                    // x_{i+1}) with wrap-around at both ends. For the square
                    // (0,0),(1,0),(1,1),(0,1) the terms are 0, 0, 1 and 1, giving 2, which is
                    // positive, so the order is kept.
                    double result;

                    result = p1.Y * (p3.X - p2.X);
                    for (int k = 1; k < vList.Count - 1; k++)
                    {
                        p1 = (Point)vList[k - 1];
                        p2 = (Point)vList[k];
                        p3 = (Point)vList[k + 1];

                        result += p2.Y * (p1.X - p3.X);
                    }
                    result += ((Point)vList[vList.Count - 1]).Y * (((Point)vList[vList.Count - 2]).X - ((Point)vList[0]).X);

                    // A positive sum means the vertex order is counter-clockwise. A zero or
                    // negative sum, including a degenerate outline, returns a reversed copy.
                    if (result > 0)
                    {
                        return vList;
                    }
                    else
                    {
                        ArrayList clockVList = new ArrayList();
                        for (int n = vList.Count - 1; n >= 0; n--)
                        {
                            clockVList.Add(vList[n]);
                        }
                        return clockVList;
                    }
                }
                return vList;
            }
            return vList;
        }


        /// <summary>
        /// FamilyInstances take the transformed original-geometry path, and every other element
        /// takes its own geometry directly; both use Fine detail. A null element yields null.
        /// </summary>
        public static Solid GetSoildByElement(Element elem)
        {
            Solid elemSolid=null;
            if (elem != null)
            {
                Options op = new Options();
                op.DetailLevel = Autodesk.Revit.DB.ViewDetailLevel.Fine;
                if (elem as Autodesk.Revit.DB.FamilyInstance != null)
                {
                    elemSolid = GetInstanceOriginalGeometry(elem as Autodesk.Revit.DB.FamilyInstance, op);
                }
                else
                {
                    elemSolid = GetSystemInsanceGeometry(elem);
                }
            }
            return elemSolid;
        }
        /// <summary>
        /// Returns the first Solid with at least one face, or null when the geometry has none.
        /// Instances nested in the geometry are not searched.
        /// </summary>
        public static Solid GetSolids(GeometryElement geomElem)
        {
            Solid solid = null;
            foreach (GeometryObject geomObj in geomElem)
            {
                Solid tmpSolid = geomObj as Solid;
                if (null != tmpSolid && tmpSolid.Faces.Size > 0)
                {
                    solid = tmpSolid;
                    break;
                }
            }
            return solid;
        }
        /// <summary>
        /// Reads geometry with ComputeReferences on and the default detail level, and walks the
        /// objects until it finds a Solid with more than two faces.
        /// </summary>
        public static Solid GetSystemInsanceGeometry(Element element)
        {
            Autodesk.Revit.DB.Options _op = new Autodesk.Revit.DB.Options();
            _op.ComputeReferences = true;
            Autodesk.Revit.DB.GeometryElement _geomElement = null;
            _geomElement = element.get_Geometry(_op);

            Autodesk.Revit.DB.Solid _solid = null;

            if (_geomElement != null)
            {
                IEnumerator<GeometryObject> gEnumerator = _geomElement.GetEnumerator();
                gEnumerator.MoveNext();
                // The loop stops when Current is null. If no object qualifies, _solid holds
                // whatever the last visited object cast to, which may be a solid with two or fewer
                // faces or null.
                while (gEnumerator.Current != null)
                {
                    _solid = gEnumerator.Current as Autodesk.Revit.DB.Solid;
                    if (_solid != null && _solid.Faces.Size > 2)
                    {
                        break;
                    }
                    gEnumerator.MoveNext();
                }
                if (_solid != null)
                {
                    return _solid;
                }
                return _solid;
            }

            return _solid;

        }
        /// <summary>
        /// Among horizontal faces only, this picks the one with the highest (isTop) or lowest
        /// first-mesh-vertex Z. Ties keep the earlier face. Null comes back when the solid is null
        /// or has no horizontal face.
        /// </summary>
        public static Face GetTopOrBottomFace(Solid sSolid, bool isTop)
        {
            Face tFace = null;
            double maxZ = 0;
            double minZ = 0;
            bool isBegin = true;
            if (sSolid != null)
            {
                foreach (Face f in sSolid.Faces)
                {
                    if (IsHorizontalFace(f))
                    {
                        Mesh faceMesh = f.Triangulate();
                        if (isTop)
                        {
                            if (isBegin)
                            {
                                isBegin = false;
                                tFace = f;
                                // Any vertex stands for the whole face here, because
                                // IsHorizontalFace has already required every vertex to share one
                                // Z.
                                maxZ = faceMesh.Vertices[0].Z;
                            }
                            else
                            {
                                if (faceMesh.Vertices[0].Z > maxZ)
                                {
                                    maxZ = faceMesh.Vertices[0].Z;
                                    tFace = f;
                                }
                            }
                        }
                        else
                        {
                            if (isBegin)
                            {
                                isBegin = false;
                                tFace = f;
                                minZ = faceMesh.Vertices[0].Z;
                            }
                            else
                            {
                                if (faceMesh.Vertices[0].Z < minZ)
                                {
                                    minZ = faceMesh.Vertices[0].Z;
                                    tFace = f;
                                }
                            }
                        }
                    }
                }
            }
            return tFace;
        }

        /// <summary>
        /// Scans every triangulated vertex of every face. The isBegin flag seeds z from the first
        /// vertex, so negative heights are handled. A null solid, or one with no vertices, returns
        /// 0.
        /// </summary>
        public static double GetZMaxBySoild(Solid solid)
        {
            double z = 0;
            bool isBegin = true;
            if (null != solid)
            {
                foreach (Face face in solid.Faces)
                {
                    Mesh faceMesh = face.Triangulate();
                    if (faceMesh != null)
                    {
                        foreach (XYZ p in faceMesh.Vertices)
                        {
                            if (isBegin)
                            {
                                isBegin = false;
                                z = p.Z;
                            }
                            else
                            {
                                z = Math.Max(z, p.Z);
                            }
                        }
                    }
                }
            }
            return z;
        }

        /// <summary>
        /// Minimum counterpart of GetZMaxBySoild, with the same default of 0 when there is no solid
        /// or no vertex.
        /// </summary>
        public static double GetZMinBySoild(Solid solid)
        {
            double z = 0;
            bool isBegin = true;
            if (null != solid)
            {
                foreach (Face face in solid.Faces)
                {
                    Mesh faceMesh = face.Triangulate();
                    if (faceMesh != null)
                    {
                        foreach (XYZ p in faceMesh.Vertices)
                        {
                            if (isBegin)
                            {
                                isBegin = false;
                                z = p.Z;
                            }
                            else
                            {
                                z = Math.Min(z, p.Z);
                            }
                        }
                    }
                }
            }
            return z;
        }
        /// <summary>
        /// A face counts as horizontal only when every mesh vertex has exactly the same Z. No
        /// tolerance is applied, so a face that is tilted by any amount, however small, is
        /// rejected.
        /// </summary>
        public static bool IsHorizontalFace(Face face)
        {
            bool result = true;
            Mesh mesh = face.Triangulate();
            double z = mesh.Vertices[0].Z;
            foreach (XYZ p in mesh.Vertices)
            {
                if (z != p.Z)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
        public static bool IsVerticalFace(Mesh mesh)
        {
            return false;
        }
    }
}
