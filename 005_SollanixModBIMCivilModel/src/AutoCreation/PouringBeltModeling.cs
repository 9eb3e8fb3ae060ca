/*
 * Turns building elements cut by a split line into separate pour-strip elements in a Revit
 * document. GeneratePouringBelts sends each input to either a floor path or a beam/wall path. Each
 * path cuts out the strip geometry, finds or duplicates a type named with the suffix, creates new
 * elements on the original's level and then copies placement parameters across. Families whose
 * name contains 空间钢梁 take their own path, which measures the section height at each cut end and
 * builds height-specific types. A type is enlarged by the extension only when it is first
 * duplicated, and one belt material is cached in a static field across calls. Almost every step
 * swallows exceptions, so failures show up as fewer results rather than errors, and the document
 * changes rely on a transaction opened by the caller.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Sollanix.ModBIM.CivilModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    /// <summary>
    /// 后浇带建模
    /// </summary>
    public class PouringBeltModeling
    {
        #region 常量定义

        /// <summary>
        /// 砼材质
        /// </summary>
        private static Material beltMaterial;

        /// <summary>
        /// 砼材质的名字
        /// </summary>
        public const string BeltMaterialName = "后浇带";
        #endregion

        #region  后浇带建模

        /// <summary>
        /// 针对被拆分的构件生成后浇带
        /// </summary>
        /// <param name="splittingElemList">被拆分的构件列表，支持梁、墙、楼板</param>
        /// <param name="splitLine">拆分线</param>
        /// <param name="leftSplitLine">左侧拆分线</param>
        /// <param name="rightSplitLine">右侧拆分线</param>
        /// <param name="splitWidth">拆分宽度，单位mm</param>
        /// <param name="suffix">类型后缀</param>
        /// <param name="extendSize">延长值，单位mm</param>
        /// <returns>后浇带构件列表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Element> GeneratePouringBelts(List<Element> splittingElemList, Line splitLine, Line leftSplitLine, Line rightSplitLine, int splitWidth, string suffix, int extendSize)
        {
            // Results accumulate in input order, and the same list is returned on every path,
            // never null. An early return or a swallowed exception still hands back whatever was
            // created before it.
            List<Element> resultList = new List<Element>();
            // A null or empty element list or a missing split line is treated as nothing to do
            // rather than as an error.
            if (splittingElemList == null || splittingElemList.Count == 0 || splitLine == null)
            {
                return resultList;
            }
            // The document is read from the first element only to reject an unusable input; the
            // helpers below each use their own element's Document.
            Document document = splittingElemList[0].Document;
            if (document == null)
            {
                return resultList;
            }

            try
            {
                // Both endpoints are flattened to Z = 0 before the comparison. A split line that
                // is vertical or zero-length in plan, for example (1,2,0) to (1,2,5), gives two
                // equal plan points and returns an empty list.
                XYZ lineStarPoint = splitLine.GetEndPoint(0);
                XYZ lineEndPoint = splitLine.GetEndPoint(1);
                XYZ startPoint = new XYZ(lineStarPoint.X, lineStarPoint.Y, 0);
                XYZ endPoint = new XYZ(lineEndPoint.X, lineEndPoint.Y, 0);
                if (XYZTool.SamePoint(startPoint, endPoint, 0.001))
                {
                    return resultList;
                }

                // extendSize arrives in millimetres and is converted once here by
                // MathTool.mmToRevit, so every helper below receives the converted value;
                // splitWidth is passed on unchanged as the integer it came in as.
                double calcExtendSize = MathTool.mmToRevit(extendSize);
                foreach (Element element in splittingElemList)
                {
                    // Deleted elements and elements without a category are skipped, because the
                    // category id is cast to BuiltInCategory on the next line.
                    if (!element.IsValidObject || element.Category == null || element.Category.Id == null)
                    {
                        continue;
                    }
                    BuiltInCategory category = (BuiltInCategory)element.Category.Id.IntegerValue;

                    // The Floor test runs before the category test, so any Floor object takes the
                    // slab path whatever its category; GenerateFloorPouringBelt tells ordinary
                    // floors from other categories later. Elements that are neither Floor,
                    // structural framing nor Wall are ignored.
                    if (element is Floor)
                    {
                        List<Element> generatedElemList = GenerateFloorPouringBelt(element, splitLine, leftSplitLine, rightSplitLine, splitWidth, suffix, calcExtendSize);
                        if (generatedElemList != null)
                        {
                            resultList.AddRange(generatedElemList);
                        }
                    }
                    else if (category == BuiltInCategory.OST_StructuralFraming || element is Wall)
                    {
                        // Framing and walls are cut along their location curve and splitWidth
                        // only; the left and right split lines are used by the floor path alone.
                        List<Element> generatedElemList = GenerateBeamWallPouringBelt(element, splitLine, splitWidth, suffix, calcExtendSize);
                        if (generatedElemList != null)
                        {
                            resultList.AddRange(generatedElemList);
                        }
                    }
                }
            }
            catch (Exception)
            { }

            return resultList;
        }

        /// <summary>
        /// 生成墙、梁的后浇带
        /// </summary>
        /// <param name="element">原构件（墙或梁）</param>
        /// <param name="splitLine">拆分线</param>
        /// <param name="splitWidth">拆分宽度，单位mm</param>
        /// <param name="suffix">类型后缀</param>
        /// <param name="extendSize">延长值</param>
        /// <returns>后浇带构件列表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Element> GenerateBeamWallPouringBelt(Element element, Line splitLine, int splitWidth, string suffix, double extendSize)
        {
            // Cuts the element's location curve with the split line, finds or creates the suffixed
            // type, places one new wall or beam per curve piece and then copies the original's
            // constraints onto them. Returns an empty list when the element has no location curve
            // or the split yields no pieces.
            List<Element> generatedElemList = new List<Element>();

            try
            {
                Curve curve = (element.Location as LocationCurve)?.Curve;
                if (curve != null)
                {
                    // Each curve returned by SplitCurve becomes one belt element; a null or empty
                    // result means nothing is created for this element.
                    List<Curve> curveList = SplitElementUtils.SplitCurve(curve, splitLine, splitWidth);
                    if (curveList != null && curveList.Count > 0)
                    {
                        bool isNew = false;
                        // An element named W200 with suffix HJD, for example, looks for or creates
                        // a type called W200-HJD, so belts cut from elements of the same name
                        // share one type.
                        string typeName = element.Name + "-" + suffix;

                        if (element is FamilyInstance)
                        {
                            FamilyInstance beamInstance = element as FamilyInstance;
                            // Families whose name contains 空间钢梁 need one type per pair of end
                            // heights, so they go to GenerateSpacialJoist. The generic path below
                            // is never reached for them, even when that method creates nothing.
                            if (beamInstance.Symbol.FamilyName.IndexOf("空间钢梁", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                List<Element> joistElemList = GenerateSpacialJoist(beamInstance, curveList, suffix, extendSize);
                                if (joistElemList.Count > 0)
                                {
                                    generatedElemList.AddRange(joistElemList);
                                }
                                return generatedElemList;
                            }
                        }

                        // isNew is true only when GetElementType had to duplicate a type, and it
                        // decides whether the extension is added to the type's dimensions.
                        var elementType = GetElementType(element, typeName, out isNew);
                        if (elementType != null)
                        {
                            Material material = GetBeltMaterial(element.Document);
                            // A freshly duplicated type is enlarged by extendSize once. A type
                            // found from an earlier run gets 0, which only reapplies the material,
                            // so repeated runs do not keep growing it. ElementId(-1) is Revit's
                            // invalid id and is passed when no belt material could be obtained.
                            if (isNew)
                            {
                                ModifyElementType(elementType, extendSize, material == null ? new ElementId(-1) : material.Id);
                            }
                            else
                            {
                                ModifyElementType(elementType, 0, material == null ? new ElementId(-1) : material.Id);
                            }

                            // Every belt goes on the original element's level; for beams
                            // AdjustBeamBeltsParameter compares the belt ends against this same
                            // level.
                            Level level = element.GetLevel();
                            if (element is Wall)
                            {
                                foreach (var tempCurve in curveList)
                                {
                                    // Each piece is created inside its own try block, so a piece
                                    // that Revit rejects does not stop the remaining pieces from
                                    // being built.
                                    try
                                    {
                                        // Wall.Create with only a curve and a level uses the
                                        // document's default wall type with the structural flag
                                        // set, so the belt type is applied right after creation.
                                        Wall wall = Wall.Create(element.Document, tempCurve, level.Id, true);
                                        if (wall != null)
                                        {
                                            wall.ChangeTypeId(elementType.Id);
                                            generatedElemList.Add(wall);
                                        }
                                    }
                                    catch (Exception)
                                    { }
                                }
                                // Height, top constraint and offsets are copied only after all
                                // pieces exist, because the adjustment walks the whole list at
                                // once.
                                AdjustWallBeltsParameter(element, generatedElemList, extendSize);
                            }
                            else
                            {
                                // For framing, the found type is used as a FamilySymbol and each
                                // piece is placed as a beam on the level.
                                FamilySymbol symbol = elementType as FamilySymbol;
                                foreach (var tempCurve in curveList)
                                {
                                    try
                                    {
                                        FamilyInstance instance = element.Document.Create.NewFamilyInstance(tempCurve, symbol, level, StructuralType.Beam);
                                        if (instance != null)
                                        {
                                            generatedElemList.Add(instance);
                                        }
                                    }
                                    catch (Exception)
                                    { }
                                }
                                // Justification, offsets, lift and material are copied from the
                                // original beam onto all new beams in one pass.
                                AdjustBeamBeltsParameter(element, generatedElemList, extendSize, level);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }

            return generatedElemList;
        }

        #region 特殊处理

        /// <summary>
        /// Builds belts for 空间钢梁 family instances. For each straight or arc piece it measures the
        /// section height of the instance's solid at both piece ends and orders the two heights to
        /// follow the direction of the type's 始端标高 and 末端标高 values. It then places a beam with a
        /// type named after those heights. Pieces of any other curve type are skipped, so the
        /// result may hold fewer beams than there are pieces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Element> GenerateSpacialJoist(FamilyInstance joistInstance, List<Curve> joistCurveList, string suffix, double extendSize)
        {
            List<Element> generatedElemList = new List<Element>();

            try
            {
                // Nothing is created when no solid is obtained for the instance, and
                // GetSpecialJoistEndHeight needs this solid to cut against.
                Solid solid = BooleanOperation.GetOriginalSolid(joistInstance);
                if (solid != null)
                {
                    // These type values are read only to learn which end is higher; the measured
                    // heights, not these values, are written into new types.
                    double beginElevation = RevitParameterOperator.GetParameterByNameAsDouble(joistInstance.Symbol, "始端标高");
                    double endElevation = RevitParameterOperator.GetParameterByNameAsDouble(joistInstance.Symbol, "末端标高");

                    Material material = GetBeltMaterial(joistInstance.Document);
                    Level level = joistInstance.GetLevel();

                    for (int i = 0; i < joistCurveList.Count; i++)
                    {
                        Curve curve = joistCurveList[i];
                        double elevation01 = 0;
                        double elevation02 = 0;

                        if (curve is Line)
                        {
                            // cutPlanDir points from end 1 back towards end 0. The cut at end 1 is
                            // tried first with this normal, and if it returns 0 it is tried with
                            // the opposite normal. elevation01 therefore holds the height at end
                            // 1, and elevation02, cut at end 0, holds the height at end 0.
                            XYZ cutPlanDir = (curve.GetEndPoint(0) - curve.GetEndPoint(1)).Normalize();
                            elevation01 = GetSpecialJoistEndHeight(new Plane(cutPlanDir, curve.GetEndPoint(1)), solid);
                            if (elevation01.SameValue(0, 0.001))
                            {
                                elevation01 = GetSpecialJoistEndHeight(new Plane(-cutPlanDir, curve.GetEndPoint(1)), solid);
                            }

                            elevation02 = GetSpecialJoistEndHeight(new Plane(-cutPlanDir, curve.GetEndPoint(0)), solid);
                            if (elevation02.SameValue(0, 0.001))
                            {
                                elevation02 = GetSpecialJoistEndHeight(new Plane(cutPlanDir, curve.GetEndPoint(0)), solid);
                            }
                        }
                        else if (curve is Arc)
                        {
                            Arc arc = curve as Arc;
                            // For an arc, the cut normal is a radius direction crossed with the Z
                            // axis, which is a horizontal vector perpendicular to that radius. As
                            // for lines, a zero result is retried with the reversed normal.
                            XYZ tempDir = (arc.GetEndPoint(0) - arc.Center).Normalize().CrossProduct(XYZ.BasisZ);
                            elevation01 = GetSpecialJoistEndHeight(new Plane(tempDir, curve.GetEndPoint(1)), solid);
                            if (elevation01.SameValue(0, 0.001))
                            {
                                elevation01 = GetSpecialJoistEndHeight(new Plane(-tempDir, curve.GetEndPoint(1)), solid);
                            }

                            tempDir = (arc.GetEndPoint(1) - arc.Center).Normalize().CrossProduct(XYZ.BasisZ);
                            elevation02 = GetSpecialJoistEndHeight(new Plane(tempDir, curve.GetEndPoint(0)), solid);
                            if (elevation02.SameValue(0, 0.001))
                            {
                                elevation02 = GetSpecialJoistEndHeight(new Plane(-tempDir, curve.GetEndPoint(0)), solid);
                            }
                        }
                        else
                        {
                            continue;
                        }

                        // The pair is reordered so its direction matches the type. When 始端标高
                        // exceeds 末端标高, elevation01 must not be less than elevation02; otherwise
                        // it must not be greater. For example, type values 800 and 500 with
                        // measured 550 and 700 are swapped to 700 and 550.
                        if (beginElevation.CompareValue(endElevation, 0.001) > 0) //高度逆向
                        {
                            if (elevation01.CompareValue(elevation02, 0.001) < 0)
                            {
                                double temp = elevation02;
                                elevation02 = elevation01;
                                elevation01 = temp;
                            }
                        }
                        else //高度正向
                        {
                            if (elevation01.CompareValue(elevation02, 0.001) > 0)
                            {
                                double temp = elevation02;
                                elevation02 = elevation01;
                                elevation01 = temp;
                            }
                        }

                        // Heights are converted to millimetres and rounded to whole numbers for
                        // the name. An instance named GJ with heights 700 and 550 and suffix HJD
                        // gives GJ-始700-末550-HJD, so pieces with equal rounded heights share one
                        // type.
                        string typeName = joistInstance.Name + "-始" + (int)(MathTool.RevitTomm(elevation01)).RoundTo(0) + "-末" + (int)(MathTool.RevitTomm(elevation02)).RoundTo(0) + "-" + suffix;
                        bool isNew = false;

                        FamilySymbol elementType = GetElementType(joistInstance, typeName, out isNew) as FamilySymbol;
                        if (elementType != null)
                        {
                            // The elevations are written after ModifyElementType, so a new type
                            // keeps the measured heights even if those parameters are among the
                            // geometry values the extension just enlarged. Reused types keep the
                            // heights they were created with.
                            if (isNew)
                            {
                                ModifyElementType(elementType, extendSize, material == null ? new ElementId(-1) : material.Id);
                                RevitParameterOperator.SetElementParameterValue(elementType, "始端标高", elevation01);
                                RevitParameterOperator.SetElementParameterValue(elementType, "末端标高", elevation02);
                            }
                            else
                            {
                                ModifyElementType(elementType, 0, material == null ? new ElementId(-1) : material.Id);
                            }

                            try
                            {
                                // Each beam is created in its own try block, so a failing piece
                                // only drops that one beam.
                                FamilyInstance instance = joistInstance.Document.Create.NewFamilyInstance(curve, elementType, level, StructuralType.Beam);
                                if (instance != null)
                                {
                                    generatedElemList.Add(instance);
                                }
                            }
                            catch (Exception)
                            { }
                        }
                    }

                    // Placement and material are copied once, for all created beams, after the
                    // loop.
                    AdjustBeamBeltsParameter(joistInstance, generatedElemList, extendSize, level);
                }
            }
            catch (Exception) { }

            return generatedElemList;
        }

        /// <summary>
        /// Cuts the solid with the half-space on the side the plane normal points to, then looks
        /// for the planar cut face, whose outward normal is opposite to the plane normal. The
        /// reported height is the extent of that face's UV bounding box along V. Returns 0 when
        /// there is no solid, no such face, or an exception, and callers treat 0 as the cue to try
        /// the other side.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetSpecialJoistEndHeight(Plane cutPlan, Solid joistSolid)
        {
            try
            {
                Solid cutSolid = BooleanOperationsUtils.CutWithHalfSpace(joistSolid, cutPlan);
                if (cutSolid != null)
                {
                    foreach (Face face in cutSolid.Faces)
                    {
                        if (face is PlanarFace)
                        {
                            PlanarFace planarFace = face as PlanarFace;
                            if (planarFace.FaceNormal.IsAlmostEqualTo(-cutPlan.Normal, 0.001))
                            {
                                BoundingBoxUV faceBoundingBox = face.GetBoundingBox();
                                // Only the first matching face is used, and the V range is
                                // measured in that face's own parameter space.
                                return (faceBoundingBox.Max.V - faceBoundingBox.Min.V);
                            }
                        }
                    }
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        #endregion

        /// <summary>
        /// 生成楼板的后浇带
        /// </summary>
        /// <param name="element">原构件</param>
        /// <param name="splitLine">拆分线</param>
        /// <param name="leftSplitLine">左侧拆分线</param>
        /// <param name="rightSplitLine">右侧拆分线</param>
        /// <param name="splitWidth">拆分宽度，单位mm</param>
        /// <param name="suffix">类型后缀</param>
        /// <param name="extendSize">延长值</param>
        /// <returns>后浇带构件列表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<Element> GenerateFloorPouringBelt(Element element, Line splitLine, Line leftSplitLine, Line rightSplitLine, int splitWidth, string suffix, double extendSize)
        {
            // Cuts a strip out of the floor's solid and turns the strip's bottom faces into
            // outline loops. It then finds or creates the suffixed floor type and creates one slab
            // per outline, sloped when the original's bottom is not horizontal, and finally raises
            // each new slab through AdjustFloorBeltsParameter.
            List<Element> generatedElemList = new List<Element>();
            try
            {
                Solid solid = ElementGeometryTool.GetElementSolid(element, null);
                if (solid != null)
                {
                    Solid beltSolid = null;
                    // When both side lines are given, they define the strip directly; otherwise
                    // the strip comes from the centre line and splitWidth. A single side line
                    // given on its own is ignored.
                    if (leftSplitLine != null && rightSplitLine != null)
                    {
                        beltSolid = SplitElementUtils.SplitSolid(solid, leftSplitLine, rightSplitLine);
                    }
                    else
                    {
                        beltSolid = SplitElementUtils.SplitSolid(solid, splitLine, splitWidth);
                    }
                    if (beltSolid != null)
                    {
                        List<Line> slopeArrowList = new List<Line>();
                        double slope = 0;
                        // GetFloorBeltProfiles clears and fills slopeArrowList. It stays empty for
                        // a horizontal floor and holds one arrow per profile, in profile order,
                        // for a sloped one, which is why index i is shared below. slope receives
                        // the rise over run of the first bottom face.
                        List<CurveArray> floorProfiles = GetFloorBeltProfiles(element, beltSolid, slopeArrowList, out slope);
                        if (floorProfiles.Count == 0)
                        {
                            return generatedElemList;
                        }

                        bool isNew = false;
                        string typeName = element.Name + "-" + suffix;
                        // The cast to FloorType means no slab is created when the element's type
                        // is not a FloorType.
                        FloorType elementType = GetElementType(element, typeName, out isNew) as FloorType;
                        if (elementType != null)
                        {
                            Material material = GetBeltMaterial(element.Document);
                            if (isNew)
                            {
                                ModifyElementType(elementType, extendSize, material == null ? new ElementId(-1) : material.Id);
                            }
                            else
                            {
                                ModifyElementType(elementType, 0, material == null ? new ElementId(-1) : material.Id);
                            }

                            Level level = element.GetLevel();
                            // A sloped floor is rebuilt with NewSlab, which takes the arrow and
                            // slope directly but no type, so the belt type is applied afterwards.
                            if (slopeArrowList.Count > 0)
                            {
                                for (int i = 0; i < floorProfiles.Count; i++)
                                {
                                    try
                                    {
                                        CurveArray curveArray = floorProfiles[i];
                                        Floor floor = element.Document.Create.NewSlab(curveArray, level, slopeArrowList[i], slope, true);
                                        if (floor != null)
                                        {
                                            floor.ChangeTypeId(elementType.Id);
                                            generatedElemList.Add(floor);
                                        }
                                    }
                                    catch (Exception)
                                    { }
                                }
                            }
                            else
                            {
                                // Ordinary floors use NewFloor with the belt type. Any other
                                // category that reaches here is created as a foundation slab with
                                // an upward normal.
                                BuiltInCategory category = (BuiltInCategory)element.Category.Id.IntegerValue;
                                foreach (CurveArray curveArray in floorProfiles)
                                {
                                    try
                                    {
                                        Floor floor = null;
                                        if (category == BuiltInCategory.OST_Floors)
                                        {
                                            floor = element.Document.Create.NewFloor(curveArray, elementType, level, true);
                                        }
                                        else
                                        {
                                            floor = element.Document.Create.NewFoundationSlab(curveArray, elementType, level, true, XYZ.BasisZ);
                                        }
                                        if (floor != null)
                                        {
                                            generatedElemList.Add(floor);
                                        }
                                    }
                                    catch (Exception)
                                    { }
                                }
                            }
                            // Height offsets are set after creation because slabs are placed from
                            // the profile loops. The extension and, for sloped slabs, the
                            // thickness along the slope are added there.
                            AdjustFloorBeltsParameter(element, generatedElemList, extendSize, slopeArrowList, slope);
                        }
                    }
                }
            }
            catch (Exception)
            { }
            return generatedElemList;
        }

        /// <summary>
        /// 修改ElementType
        /// </summary>
        /// <param name="elementType">类型</param>
        /// <param name="extendSize">厚度、/宽度增加的数值</param>
        /// <param name="materialId">材质Id</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ModifyElementType(ElementType elementType, double extendSize, ElementId materialId)
        {
            // Enlarges a type by extendSize and assigns the material. For host types, core width
            // plus extendSize and the material id are passed to SetCompoundStructure. For family
            // symbols, every valued double parameter in the Geometry group is increased, so b =
            // 300 and h = 600 with an extension of 50 in the same units become 350 and 650. With
            // extendSize 0, a host type only has its material reapplied.
            try
            {
                if (elementType is HostObjAttributes)
                {
                    double thickness = (elementType as HostObjAttributes).GetCoreWidth();
                    (elementType as HostObjAttributes).SetCompoundStructure(thickness + extendSize, materialId);
                }
                else if (elementType is FamilySymbol) //非常规族只能直接修改尺寸
                {
                    foreach (Parameter parameter in elementType.Parameters)
                    {
                        // Only doubles with a value in the Geometry group change; integer, text
                        // and id parameters and other groups keep their values, and this branch
                        // sets no material.
                        if (parameter.Definition.ParameterGroup == BuiltInParameterGroup.PG_GEOMETRY && parameter.HasValue && parameter.StorageType == StorageType.Double)
                        {
                            parameter.Set(RevitParameterOperator.GetParameterByNameAsDouble(elementType, parameter.Definition.Name) + extendSize);
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 获取后浇带材质
        /// </summary>
        /// <param name="document">当前文档</param>
        /// <returns>Material对象</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Material GetBeltMaterial(Document document)
        {
            // The static cache is rebuilt when it is empty, when its element was deleted, or when
            // it belongs to a document with a different path, so switching documents looks up the
            // material of the current one.
            if (beltMaterial == null || !beltMaterial.IsValidObject || beltMaterial.Document.PathName != document.PathName)
            {
                try
                {
                    // Clearing first means any failure below leaves the cache null and returns
                    // null, which callers turn into the invalid id.
                    beltMaterial = null;

                    FilteredElementCollector collector = new FilteredElementCollector(document).WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_Materials));
                    List<Material> materialList = collector.Cast<Material>().ToList();
                    foreach (Material material in materialList)
                    {
                        // The name match is exact and case-sensitive, and the first match wins.
                        if (material.Name.Equals(BeltMaterialName))
                        {
                            beltMaterial = material;
                            break;
                        }
                    }

                    if (beltMaterial == null)
                    {
                        // When no material of that name exists, the first collected material is
                        // duplicated under BeltMaterialName and recoloured. This writes to the
                        // document, so it also needs the caller's transaction.
                        beltMaterial = materialList.First().Duplicate(BeltMaterialName);
                        beltMaterial.Color = new Autodesk.Revit.DB.Color(0xB8, 0xBB, 0x44); //灰绿色
                    }
                }
                catch (Exception)
                { }
            }

            return beltMaterial;
        }

        /// <summary>
        /// 获取构件类型
        /// </summary>
        /// <param name="element">构件</param>
        /// <param name="typeName">类型名</param>
        /// <param name="isNew">是否新建</param>
        /// <returns>构件类型</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ElementType GetElementType(Element element, string typeName, out bool isNew)
        {
            // Looks for a sibling type named typeName, first among the symbols of the family of
            // the element's current type and then among every element type with the same family
            // name, which covers types not reachable through a Family object. Only when both
            // searches fail is the current type duplicated and isNew set.
            isNew = false;
            try
            {
                // Returns null when the element has no type or any lookup throws, and isNew stays
                // false in those cases.
                ElementType elementType = element.Document.GetElement(element.GetTypeId()) as ElementType;
                if (elementType != null)
                {
                    Autodesk.Revit.DB.Family family = element.Document.GetFamily(elementType.FamilyName);
                    if (family != null)
                    {
                        ISet<ElementId> symbolIds = family.GetFamilySymbolIds();
                        if (symbolIds != null && symbolIds.Count > 0)
                        {
                            foreach (ElementId symbolId in symbolIds)
                            {
                                ElementType symbol = element.Document.GetElement(symbolId) as ElementType;
                                if (symbol != null && symbol.Name == typeName)
                                {
                                    return symbol;
                                }
                            }
                        }
                    }

                    List<ElementType> typeList = new FilteredElementCollector(element.Document).WhereElementIsElementType().Cast<ElementType>().Where(item => item.FamilyName == elementType.FamilyName && item.Name == typeName).ToList();

                    if (typeList.Count > 0)
                    {
                        return typeList.First();
                    }
                    else
                    {
                        isNew = true;
                        // The duplicate starts as a copy of the original type, which is why
                        // callers enlarge it by the extension only when isNew is true.
                        return elementType.Duplicate(typeName);
                    }
                }
            }
            catch (Exception)
            { }
            return null;
        }

        /// <summary>
        /// For every belt with a location curve, copies the original beam's Y and Z justification
        /// and offsets, lifts the belt by extendSize and then assigns the belt material.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AdjustBeamBeltsParameter(Element element, List<Element> beltList, double extendSize, Level level)
        {
            try
            {
                double zOffset = RevitParameterOperator.Get_ParameterAsDouble(element, BuiltInParameter.Z_OFFSET_VALUE);
                double yOffset = RevitParameterOperator.Get_ParameterAsDouble(element, BuiltInParameter.Y_OFFSET_VALUE);
                int yJustification = RevitParameterOperator.Get_ParameterAsInt(element, BuiltInParameter.Y_JUSTIFICATION);
                int zJustification = RevitParameterOperator.Get_ParameterAsInt(element, BuiltInParameter.Z_JUSTIFICATION);
                int yzJustification = RevitParameterOperator.Get_ParameterAsInt(element, BuiltInParameter.YZ_JUSTIFICATION);
                foreach (Element instance in beltList)
                {
                    Curve curve = (instance.Location as LocationCurve)?.Curve;
                    if (curve == null)
                    {
                        continue;
                    }

                    RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.Y_JUSTIFICATION, yJustification);
                    RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.YZ_JUSTIFICATION, yzJustification);
                    RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.Z_JUSTIFICATION, zJustification);
                    RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.Z_OFFSET_VALUE, zOffset);
                    RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.Y_OFFSET_VALUE, yOffset);

                    // When both ends lie at the level elevation within 0.0001, the lift is written
                    // as start and end level offsets set to extendSize; otherwise the whole beam
                    // is moved up by extendSize. A level at 10 with ends at 10 gets the offsets,
                    // while ends at 12 are moved to 12 + extendSize.
                    if ((curve.GetEndPoint(0).Z - level.Elevation).SameValue(0, 0.0001) && (curve.GetEndPoint(1).Z - level.Elevation).SameValue(0, 0.0001))
                    {
                        RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION, extendSize);
                        RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION, extendSize);
                    }
                    else
                    {
                        ElementTransformUtils.MoveElement(element.Document, instance.Id, XYZ.BasisZ * extendSize);
                    }
                }

                Material material = GetBeltMaterial(element.Document);
                if (material != null)
                {
                    foreach (Element instance in beltList)
                    {
                        // The material goes on the instance parameter when one exists with a
                        // value; otherwise it is written to the belt's type, which affects every
                        // element of that type.
                        Parameter parameter = RevitParameterOperator.GetParameter(instance, BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
                        if (parameter != null && parameter.HasValue)
                        {
                            parameter.Set(material.Id);
                        }
                        else
                        {
                            RevitParameterOperator.SetElementParameterValue(element.Document.GetElement(instance.GetTypeId()), BuiltInParameter.STRUCTURAL_MATERIAL_PARAM, material.Id);//尝试修改类型参数
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Makes each belt wall follow the original wall's height setup, adds extendSize at one end
        /// and applies CancelRoomBounding to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AdjustWallBeltsParameter(Element element, List<Element> beltList, double extendSize)
        {
            try
            {
                //顶部约束
                ElementId topLevelId = RevitParameterOperator.GetElementParamterValue(element, BuiltInParameter.WALL_HEIGHT_TYPE) as ElementId;
                // A null or -1 top constraint means the original is unconnected. In that case the
                // belt stays unconnected, copies the unconnected height and gets the original base
                // offset plus extendSize. Otherwise the belt takes the same top level and gets the
                // original top offset plus extendSize, with its base offset left as created.
                if (topLevelId == null || topLevelId.IntegerValue == -1)
                {
                    foreach (Element instance in beltList)
                    {
                        RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.WALL_HEIGHT_TYPE, new ElementId(-1));//取消顶部约束
                        // Values are always read from the original wall, never from the belt, so
                        // every belt ends up with the same height and offsets.
                        double height = RevitParameterOperator.Get_ParameterAsDouble(element, BuiltInParameter.WALL_USER_HEIGHT_PARAM);

                        RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.WALL_USER_HEIGHT_PARAM, height);

                        double z = RevitParameterOperator.Get_ParameterAsDouble(element, BuiltInParameter.WALL_BASE_OFFSET);
                        RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.WALL_BASE_OFFSET, z + extendSize);

                        instance.CancelRoomBounding();
                    }
                }
                else
                {
                    foreach (Element instance in beltList)
                    {
                        RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.WALL_HEIGHT_TYPE, topLevelId);
                        double height = RevitParameterOperator.Get_ParameterAsDouble(element, BuiltInParameter.WALL_USER_HEIGHT_PARAM);
                        RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.WALL_USER_HEIGHT_PARAM, height);

                        double top = RevitParameterOperator.Get_ParameterAsDouble(element, BuiltInParameter.WALL_TOP_OFFSET);
                        RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.WALL_TOP_OFFSET, top + extendSize);

                        instance.CancelRoomBounding();
                    }
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Raises each new slab by setting its height offset from level. Sloped belts are placed
        /// from their arrow start, and horizontal ones are placed from the original floor's offset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AdjustFloorBeltsParameter(Element element, List<Element> beltList, double extendSize, List<Line> slopeLineList, double slope)
        {
            try
            {
                // z is the original floor's offset and is used for horizontal belts. Sloped ones
                // use the core width of the original floor's type, not that of the enlarged belt
                // type.
                double z = RevitParameterOperator.Get_ParameterAsDouble(element, BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);
                FloorType floorType = element.Document.GetElement(element.GetTypeId()) as FloorType;
                // slope arrives as rise over run and is turned into an angle, so the vertical
                // extent of the slab thickness can be computed as coreWidth / cos(angle).
                slope = Math.Atan(slope);
                for (int i = 0; i < beltList.Count; i++)
                {
                    Element instance = beltList[i];
                    if (slopeLineList != null && slopeLineList.Count > 0 && i < slopeLineList.Count) //延伸层板厚度按斜度变化
                    {
                        Level level = instance.GetLevel();
                        double standardZ = slopeLineList[i].GetEndPoint(0).Z;
                        // The offset is the arrow-start Z minus the level elevation, plus
                        // extendSize, plus the vertical thickness. For example, slope 0.1 gives an
                        // angle of about 0.0997 rad with cos about 0.995, so a core width of 0.5
                        // contributes about 0.5025. With the arrow at Z 3, the level at 0 and an
                        // extension of 0.1, the offset is about 3.6025.
                        RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM, standardZ - level.Elevation + extendSize + floorType.GetCoreWidth() / Math.Cos(slope));
                    }
                    else
                    {
                        // Horizontal belts sit at the original offset plus extendSize, so an
                        // offset of 0 with an extension of 0.1 gives 0.1.
                        RevitParameterOperator.SetElementParameterValue(instance, BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM, z + extendSize);
                    }

                    instance.CancelRoomBounding();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 获取楼板后浇带边界
        /// </summary>
        /// <param name="floorElem">楼板</param>
        /// <param name="beltSolid">后浇带实体</param>
        /// <param name="slope">斜度</param>
        /// <param name="slopeArrowList">箭头向量列表</param>
        /// <returns>与楼板底面同向的后浇带实体面的所有线集</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<CurveArray> GetFloorBeltProfiles(Element floorElem, Solid beltSolid, List<Line> slopeArrowList, out double slope)
        {
            // Builds slab outlines from the strip-solid faces that face the same way as the
            // floor's bottom faces. For a sloped floor, each outline is flattened to the height of
            // its lowest point and paired with a unit slope arrow, and the rise over run is
            // returned in slope. Non-floors and floors without planar bottom faces give an empty
            // list, and an exception returns what was built before it.
            List<CurveArray> curveArrayList = new List<CurveArray>();
            slope = 0;
            try
            {
                // The caller's list is cleared first so that its entries line up by index with the
                // profiles returned.
                slopeArrowList.Clear();

                Floor floor = floorElem as Floor;
                if (floor != null)
                {
                    //箭头方向
                    XYZ slopeArrow = -XYZ.BasisZ;

                    IList<Reference> bottomFaceReferences = HostObjectUtils.GetBottomFaces(floor);
                    if (bottomFaceReferences.Count > 0)
                    {
                        List<PlanarFace> bottomPlanarFaceList = new List<PlanarFace>();
                        foreach (var item in bottomFaceReferences)
                        {
                            PlanarFace floorFace = floorElem.GetGeometryObjectFromReference(item) as PlanarFace; //楼板底面
                            if (floorFace == null)
                            {
                                continue;
                            }
                            // slopeArrow ends up as the normal of the last planar bottom face, and
                            // that single normal decides below whether the floor is treated as
                            // sloped.
                            slopeArrow = floorFace.FaceNormal.Normalize();
                            //取与楼板底面同向的后浇带面
                            foreach (Face beltFace in beltSolid.Faces)
                            {
                                if (beltFace is PlanarFace)
                                {
                                    PlanarFace beltPlaneFace = beltFace as PlanarFace;
                                    // Strip faces whose normal matches a bottom face within 0.001
                                    // are taken as the strip's bottom faces.
                                    if (floorFace.FaceNormal.IsAlmostEqualTo(beltPlaneFace.FaceNormal, 0.001))
                                    {
                                        bottomPlanarFaceList.Add(beltPlaneFace);
                                    }
                                }
                            }
                        }

                        //判断是否为斜板
                        bool isSlopeFloor = !slopeArrow.IsAlmostEqualTo(-XYZ.BasisZ, 0.0001);

                        for (int i = 0; i < bottomPlanarFaceList.Count; i++)
                        {
                            //楼板边界边集
                            IList<CurveLoop> floorCurveLoopList = bottomPlanarFaceList[i].GetEdgesAsCurveLoops();
                            List<CurveLoop> profiles = new List<CurveLoop>();
                            List<List<CurveLoop>> floorCurveLoops = new List<List<CurveLoop>>();
                            // Only the loops that ClassifyLoopList puts into profiles become
                            // outlines; the loops it groups into floorCurveLoops are not used
                            // here.
                            ElementCommonFunc.ClassifyLoopList(floorCurveLoopList, profiles, floorCurveLoops);
                            foreach (CurveLoop profile in profiles)
                            {
                                // For a sloped face, the loop's lowest endpoint becomes the fixed
                                // point: every edge is projected vertically onto its Z, and the
                                // slope arrow starts there. For a horizontal face the fixed point
                                // stays at the origin and is not used.
                                XYZ fixedWord = XYZ.Zero;
                                if (isSlopeFloor)
                                {
                                    //空间曲线向竖直高度最小的边缘投影，获取内侧边界线 ps：斜率较大的时候，空间投影与水平投影差距很大
                                    fixedWord = GetLowerFixedPoint(profile); //固定点
                                }

                                CurveArray curveArray = new CurveArray();
                                foreach (var edge in profile)
                                {
                                    if (isSlopeFloor)
                                    {
                                        // An edge that CurveProject cannot flatten, such as a
                                        // curve that is neither a line nor an arc, is kept in its
                                        // sloped form.
                                        Curve newCurve = CurveProject(edge, fixedWord.Z);
                                        if (newCurve != null)
                                        {
                                            curveArray.Append(newCurve);
                                        }
                                        else
                                        {
                                            curveArray.Append(edge);
                                        }
                                    }
                                    else
                                    {
                                        curveArray.Append(edge);
                                    }
                                }
                                curveArrayList.Add(curveArray);

                                if (isSlopeFloor)
                                {
                                    // Crossing Z with the face normal gives a horizontal contour
                                    // direction, and crossing that with the normal again gives the
                                    // steepest direction in the face; flipping it to Z ≥ 0 makes
                                    // it point uphill. Normal (0, 0.0995, -0.995) gives (0,
                                    // -0.099, -0.0099), which flips to (0, 0.099, 0.0099). That
                                    // yields a plan arrow of (0, 1, 0) and a slope of 0.0099 /
                                    // 0.099 = 0.1.
                                    XYZ xyz = XYZ.BasisZ.CrossProduct(slopeArrow).CrossProduct(slopeArrow);
                                    if (xyz.Z.CompareValue(0, 0.0001) < 0)
                                    {
                                        xyz = -xyz;
                                    }
                                    XYZ arrow = new XYZ(xyz.X, xyz.Y, 0); //竖直方向上没有向量
                                    arrow = arrow.Normalize();
                                    // The arrow is a unit-length line from the fixed point;
                                    // NewSlab uses it, and AdjustFloorBeltsParameter reads its
                                    // start Z as the slab's lowest height.
                                    slopeArrowList.Add(Line.CreateBound(fixedWord, fixedWord + arrow));

                                    // Only the first face sets slope, so all sloped belts of one
                                    // floor share that rise over run.
                                    if (i == 0)
                                    {
                                        slope = xyz.Z / Math.Sqrt(Math.Pow(xyz.X, 2) + Math.Pow(xyz.Y, 2));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }

            return curveArrayList;
        }

        /// <summary>
        /// 获取楼板曲线集的最低点
        /// </summary>
        /// <param name="curveLoop">需要计算的曲线集</param>
        /// <returns>楼板曲线集的最低点</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XYZ GetLowerFixedPoint(CurveLoop curveLoop)
        {
            // Scans both endpoints of every curve and keeps the lowest Z. Points are compared with
            // CompareValue at tolerance 0.001, so an endpoint replaces the current one only when
            // it is judged lower at that tolerance. An empty loop yields null, and an exception
            // yields the origin.
            XYZ result = null;
            try
            {
                foreach (Curve curve in curveLoop)
                {
                    XYZ p1 = curve.GetEndPoint(0);
                    XYZ p2 = curve.GetEndPoint(1);
                    if (result == null)
                    {
                        result = p1;
                    }
                    else if (p1.Z.CompareValue(result.Z, 0.001) < 0)
                    {
                        result = p1;
                    }
                    if (p2.Z.CompareValue(result.Z, 0.001) < 0)
                    {
                        result = p2;
                    }
                }
            }
            catch (System.Exception)
            {
                return XYZ.Zero;
            }
            return result;
        }

        /// <summary>
        /// 获取楼板后浇带边界
        /// </summary>
        /// <param name="floorElem">楼板</param>
        /// <param name="beltSolid">后浇带实体</param>
        /// <param name="slope">斜度</param>
        /// <param name="slopeArrowList">箭头向量列表</param>
        /// <returns>楼板边界与后浇带实体交面的所有线集</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<CurveArray, List<CurveArray>> GetFloorBeltBaseLoops(Element floorElem, Solid beltSolid, List<Line> slopeArrowList, out double slope)
        {
            //箭头方向
            XYZ slopeArrow = -XYZ.BasisZ;
            slope = 0;
            Dictionary<CurveArray, List<CurveArray>> aggregation = new Dictionary<CurveArray, List<CurveArray>>();

            try
            {
                Floor floor = floorElem as Floor;
                if (floor != null)
                {
                    IList<Reference> bottomFaceReferences = HostObjectUtils.GetBottomFaces(floor);
                    if (bottomFaceReferences.Count > 0)
                    {
                        List<PlanarFace> bottomPlanarFaceList = new List<PlanarFace>();
                        foreach (var item in bottomFaceReferences)
                        {
                            PlanarFace floorFace = floorElem.GetGeometryObjectFromReference(item) as PlanarFace; //楼板底面
                            if (floorFace == null)
                            {
                                continue;
                            }
                            slopeArrow = floorFace.FaceNormal.Normalize();
                            //判断楼板面与后浇带面是否同向
                            foreach (Face beltFace in beltSolid.Faces)
                            {
                                if (beltFace is PlanarFace)
                                {
                                    PlanarFace beltPlaneFace = beltFace as PlanarFace;
                                    if (floorFace.FaceNormal.IsAlmostEqualTo(beltPlaneFace.FaceNormal, 0.001))
                                    {
                                        bottomPlanarFaceList.Add(floorFace);
                                    }
                                }
                            }
                        }

                        //判断是否为斜板
                        bool isSlopeFloor = !slopeArrow.IsAlmostEqualTo(-XYZ.BasisZ, 0.0001);

                        for (int i = 0; i < bottomPlanarFaceList.Count; i++)
                        {
                            //楼板边界边集
                            IList<CurveLoop> floorCurveLoopList = bottomPlanarFaceList[i].GetEdgesAsCurveLoops();
                            List<CurveLoop> profiles = new List<CurveLoop>();
                            List<List<CurveLoop>> floorCurveLoops = new List<List<CurveLoop>>();
                            ElementCommonFunc.ClassifyLoopList(floorCurveLoopList, profiles, floorCurveLoops);
                            for (int j = 0; j < profiles.Count; j++)
                            {
                                List<CurveArray> curveArrayList = new List<CurveArray>();
                                if (floorCurveLoops[j].Count > 0)
                                {
                                    List<CurveLoop> curveLoopList = floorCurveLoops[j];
                                    if (!isSlopeFloor)
                                    {
                                        foreach (var profile in curveLoopList)
                                        {
                                            curveArrayList.Add(ElementCommonFunc.Convert2CurveArray(profile, XYZ.Zero, false));
                                        }
                                    }
                                }
                                if (!isSlopeFloor)
                                {
                                    aggregation.Add(ElementCommonFunc.Convert2CurveArray(profiles[j], XYZ.Zero, false), curveArrayList);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }

            return aggregation;
        }

        /// <summary>
        /// 空间曲线竖直方向投影
        /// </summary>
        /// <param name="curve">被投影曲线</param>
        /// <param name="projectHeight">投影高度</param>
        /// <returns>投影后的曲线</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Curve CurveProject(Curve curve, double projectHeight)
        {
            // Flattens a line or arc onto the horizontal plane at projectHeight by dropping each
            // defining point's Z, rebuilding an arc through its projected start, end and midpoint.
            // Returns null for any other curve type, or when the flat curve cannot be built, such
            // as a line that collapses to a point in plan.
            XYZ start = curve.GetEndPoint(0);
            XYZ end = curve.GetEndPoint(1);

            try
            {
                if (curve is Line)
                {
                    return Line.CreateBound(new XYZ(start.X, start.Y, projectHeight), new XYZ(end.X, end.Y, projectHeight));
                }
                else if (curve is Arc)
                {
                    XYZ mid = ElementGeometryTool.GetArcMidpoint(curve as Arc);
                    return Arc.Create(new XYZ(start.X, start.Y, projectHeight), new XYZ(end.X, end.Y, projectHeight), new XYZ(mid.X, mid.Y, projectHeight));
                }
            }
            catch (Exception)
            { }

            return null;
        }

        #endregion
    }
}
