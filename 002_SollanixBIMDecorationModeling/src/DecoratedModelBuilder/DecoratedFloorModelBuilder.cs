/*
 * Builds one floor element under a room. InitParams reads the room, floor type, document and
 * offset, and flattens the room boundary into 2D points; BuildModel uses those points to collect
 * the columns inside the room. GenerateModel then asks GetFloorLoops for an outline. GetFloorLoops
 * shifts the boundary by the converted offset, extrudes it downward by the type's thickness,
 * subtracts each column's cut solid and reads the outer loop and holes off the upward-facing face.
 * The floor is created in one transaction, and its openings in a second that runs only when the
 * floor exists and holes were found.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder
{
    public class DecoratedFloorModelBuilder : DecoratedModelBuilderBaseClass
    {
        protected FloorType floorType;

        protected double btmOffset;
        /// <summary>
        /// Vertical shift built from btmOffset after conversion; every room boundary curve is
        /// cloned with it before extrusion.
        /// </summary>
        protected XYZ btmOffsetXYZ;
        /// <summary>
        /// Room outline as 2D points, filled in InitParams and passed to the column search in
        /// BuildModel.
        /// </summary>
        protected List<HyPoint2D> roomBoundPoint2DList;
        /// <summary>
        /// Extrusion depth read from the floor type by parameter name; the solid grows downward
        /// from the shifted boundary by this amount.
        /// </summary>
        protected double btmThickness;

        /// <summary>
        /// Columns found inside the room; rebuilt on every BuildModel call and subtracted from the
        /// extruded solid.
        /// </summary>
        List<Element> columnList;

        public override void BuildModel(object[] paramArray)
        {
            // InitParams must succeed first, since the column search and loop building read the
            // fields it sets.
            if (!InitParams(paramArray))
            {
                return;
            }
            columnList = new List<Element>();
            HyRoomUtils.GetColumnsInsideRoom(room, roomBoundPoint2DList, columnList);
            GenerateModel();
        }

        protected override bool InitParams(object[] paramArray)
        {
            try
            {
                // Expects exactly room, floor type, document and offset, in that order; any other
                // length is rejected.
                if (paramArray.Length != 4)
                {
                    return false;
                }

                room = paramArray[0] as Room;
                floorType = paramArray[1] as FloorType;
                document = paramArray[2] as Document;
                // The unboxing cast throws unless the fourth item is a boxed double, and the catch
                // below turns that into false.
                btmOffset = (double)paramArray[3];

                baseLevel = room.GetLevel();
                // The raw value is replaced by its converted form before btmOffsetXYZ is built
                // from it.
                btmOffset = GetBottomOffset(btmOffset);
                roomBoundList = room.GetBoundaryCurves();

                btmThickness = floorType.GetParameterValue("默认的厚度");
                btmOffsetXYZ = new XYZ(0, 0, btmOffset);
                roomBoundPoint2DList = new List<HyPoint2D>();
                for (int i = 0; i < roomBoundList.Count; i++)
                {
                    var points = roomBoundList[i].Tessellate();
                    // Starts at 1 because in a closed boundary each curve's first tessellated
                    // point is the previous curve's last one, so skipping it avoids duplicate
                    // points.
                    for (int j = 1; j < points.Count; j++)
                    {
                        roomBoundPoint2DList.Add(new HyPoint2D(points[j].X, points[j].Y));
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        protected void GenerateModel()
        {
            CurveArray outerBound = null;
            List<CurveArray> holeList = new List<CurveArray>();
            // Fills outerBound and holeList; outerBound stays null only when the extrusion failed.
            GetFloorLoops(ref outerBound, holeList);
            if (outerBound != null)
            {
                var transaction = new Autodesk.Revit.DB.Transaction(document);
                var handlingOptions = transaction.GetFailureHandlingOptions();
                var warningHandler = new WarningDiscard();
                // These options, holding one warning-discarding preprocessor, are reused for the
                // openings transaction below.
                handlingOptions.SetFailuresPreprocessor(warningHandler);
                transaction.SetFailureHandlingOptions(handlingOptions);
                Floor floor = null;
                try
                {

                    transaction.Start("创建装饰模型");
                    floor = document.Create.NewFloor(outerBound, floorType, this.baseLevel, false);
                    HyRoomUtils.CancelRoomBounding(floor);
                    transaction.Commit();
                }
                catch
                {
                    transaction.RollBack();
                }

                // Openings go in a separate transaction after the floor is committed, so a failing
                // hole rolls back only the openings and leaves the floor in place.
                if (floor != null && holeList.Count > 0)
                {
                    var transaction1 = new Autodesk.Revit.DB.Transaction(document);

                    transaction1.SetFailureHandlingOptions(handlingOptions);
                    try
                    {
                        transaction1.Start("添加洞口");
                        foreach (CurveArray holeArray in holeList)
                        {

                            document.Create.NewOpening(floor, holeArray, false);
                        }
                        transaction1.Commit();
                    }
                    catch (Exception ex)
                    {
                        transaction1.RollBack();
                    }
                }
            }
        }

        /// <summary>
        /// Converts the caller's offset; virtual so subclasses can change the conversion. Dividing
        /// by 304.8 maps 304.8 to 1.0 and 150 to about 0.492.
        /// </summary>
        protected virtual double GetBottomOffset(double paramValue)
        {
            return paramValue / 304.8;
        }

        private void GetFloorLoops(ref CurveArray outerArray, List<CurveArray> holeList)
        {
            CurveLoop loop = new CurveLoop();
            for (int i = 0; i < roomBoundList.Count; i++)
            {
                // Each boundary curve is moved by btmOffsetXYZ and appended in boundary order, so
                // the curves must join end to end for CurveLoop.Append to accept them.
                var curve = roomBoundList[i].Clone(btmOffsetXYZ, false);
                loop.Append(curve);
            }
            List<CurveLoop> aList = new List<CurveLoop>();
            aList.Add(loop);
            Solid floorSolid = null;
            try
            {
                // Extrudes along -Z, so the shifted boundary is the top of a slab btmThickness
                // thick; if this throws, outerArray stays null and no floor is made.
                floorSolid = (GeometryCreationUtilities.CreateExtrusionGeometry(aList, -XYZ.BasisZ, btmThickness));
            }
            catch (Exception ex)
            {
                return;
            }


            if (floorSolid != null)
            {
                // Each column is subtracted on its own; a failure on one is swallowed and the
                // remaining columns are still cut.
                foreach (var cutElement in columnList)
                {
                    try
                    {
                        var cutSolid = cutElement.GetCutSolid();
                        if (cutSolid != null)
                        {
                            BooleanOperation.ExecuteModify(ref floorSolid, cutSolid, BoolOper.Differ);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }

                var faces = floorSolid.Faces;
                foreach (var obj in faces)
                {
                    PlanarFace face = obj as PlanarFace;
                    if (face == null)
                    {
                        continue;
                    }
                    // Picks the first planar face pointing up, the top of the cut slab, where
                    // columns show as holes or notches.
                    if (face.FaceNormal.Normalize().IsAlmostEqualTo(XYZ.BasisZ,0.0001))
                    {
                        var loops = face.GetEdgesAsCurveLoops();
                        List<CurveLoop> outLoop = new List<CurveLoop>();
                        List<List<CurveLoop>> holeLists = new List<List<CurveLoop>>();
                        // Splits the face's loops into outer loops and, at matching index, the
                        // holes inside each.
                        ElementCommonFunc.ClassifyLoopList(loops, outLoop, holeLists);


                        if (outLoop.Count > 0)
                        {
                            // Only the first outer loop and its holes are used; if columns split
                            // the top into several pieces, the others are not used.
                            outerArray = ElementCommonFunc.Convert2CurveArray(outLoop[0], null, false);
                            foreach (var outLoops in holeLists[0])
                            {
                                CurveArray holeArray = ElementCommonFunc.Convert2CurveArray(outLoops, null, false);
                                holeList.Add(holeArray);
                            }                          
                        }
                        break;
                    }
                }

            }

            // Falls back to the shifted, uncut boundary when no usable top face was found, so a
            // floor is still made, just without column cut-outs.
            if (outerArray == null || outerArray.Size == 0)
            {
                outerArray = ElementCommonFunc.Convert2CurveArray(loop, null, false);
            }
        }
    }

}
