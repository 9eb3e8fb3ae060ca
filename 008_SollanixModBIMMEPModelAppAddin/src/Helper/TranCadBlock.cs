/*
 * Converts CAD blocks or circles picked in an imported DWG into Revit family instances, one per
 * matching block. The constructor reads the import and finds the picked block from the click
 * point. It then gathers blocks with the same symbol name and drawn length (or circles with the
 * same style and radius) and records the loaded Revit links. DoTranBlock places the chosen family
 * at every match in one transaction, choosing a routine by placement type and block-type string,
 * and fills work lists. Separate transactions then align instances to their blocks, connect air
 * terminals, turn or mirror instances on faces, and split and connect MEP curves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Sollanix.ModBIM.MEPModel.Utils;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Structure;
using System.Windows;
using Sollanix.ModBIM.MEPModel.Utils.Geometry;
using AutoConnectProcess = Sollanix.ModBIM.CivilModel.Utils.AutoConnectProcess;
using ElementGeometryTool = Sollanix.ModBIM.CivilModel.Utils.ElementGeometryTool;
using HMRevitAlgorithm = Sollanix.ModBIM.CivilModel.Utils.HMRevitAlgorithm;
using GeomTol = Sollanix.ModBIM.CivilModel.Utils.Geometry.GeomTol;
using OBBAlgorithm = Sollanix.ModBIM.CivilModel.Utils.Geometry.OBBAlgorithm;
using OBoundingBox2 = Sollanix.ModBIM.CivilModel.Utils.Geometry.OBoundingBox2;
using point2 = Sollanix.ModBIM.CivilModel.Utils.Geometry.point2;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Helper
{
    /// <summary>
    /// Holds state that the constructor computes once: the import, its DWG transform, all blocks
    /// and circles, the picked object with its matches, and the link list. One object therefore
    /// serves both the count query GetSelectBlockNumber and the conversion DoTranBlock for a single
    /// pick.
    /// </summary>
    public class TranCadBlock
    {

        /// <summary>
        /// Document that owns the CAD import; every collector, transaction and created element in
        /// this class uses it.
        /// </summary>
        protected Document _curDoc;

        /// <summary>
        /// Import whose geometry is scanned; its total transform is also used to gather OBB points
        /// during alignment.
        /// </summary>
        protected ImportInstance _cadLinkInstance;

        /// <summary>
        /// Pick reference; its GlobalPoint is tested against block boxes to find the clicked block.
        /// </summary>
        protected Reference _selectReference;

        /// <summary>
        /// Transform of the first top-level geometry instance in the import, set in GetAllBlocks;
        /// it maps nested block and circle coordinates into model coordinates. It stays null until
        /// GetAllBlocks runs, so that call must come first.
        /// </summary>
        protected Transform _dwgTransform;


        /// <summary>
        /// Blocks found one level inside the import's top-level instances, still in symbol
        /// coordinates; readers apply _dwgTransform to get model positions.
        /// </summary>
        protected List<GeometryInstance> _allGeometryInstances;
        /// <summary>
        /// Full circles (closed, unbound arcs) found at the same nesting level, also in symbol
        /// coordinates.
        /// </summary>
        protected List<Arc> _allCircles;

        /// <summary>
        /// The picked GeometryInstance or Arc, or whatever the reference itself resolves to when no
        /// block contains the pick point; null disables conversion.
        /// </summary>
        protected GeometryObject _selectGeometry;
        /// <summary>
        /// Matches of the picked object with near-duplicates removed; DoTranBlock places one
        /// instance per entry.
        /// </summary>
        protected List<GeometryObject> _allSameInstances;

        //所有链接模型的信息
        protected List<Tuple<RevitLinkInstance, Document>> _LinkDocs = new List<Tuple<RevitLinkInstance, Document>>();

        //重复图元的检测范围
        private double _overlapTolerance = MathTool.mmToRevit(5);

        //射线搜索范围的外扩距离
        private double _rayExpand = MathTool.mmToRevit(10);

        //参照构件的搜索范围
        private double _searchRange = MathTool.mmToRevit(800);

        /// <summary>
        /// Category names compared with the chosen family's category name and with placed
        /// instances' category names; the first three send a family down the MEP-curve route, where
        /// instances are later joined to the curve they sit on.
        /// </summary>
        private const string CategoryCableTray = "电缆桥架";
        private const string CategoryConduit = "线管";
        private const string CategoryDuct = "风管";
        private const string CategoryAirTerminal = "CATEGORY_AIR_TERMINAL";
        private const string CategoryKeepPosition = "CATEGORY_KEEP_POSITION";

        /// <summary>
        /// Block-type keys compared with the block type string from the dialog; together with the
        /// family's placement type they select the routine in PlaceFamilyInstance.
        /// </summary>
        private const string BlockTypeByReference = "BLOCK_TYPE_BY_REFERENCE";
        private const string BlockTypeDuctSide = "BLOCK_TYPE_DUCT_SIDE";
        private const string BlockTypeDuctBranch = "BLOCK_TYPE_DUCT_BRANCH";
        private const string BlockTypeDuctFace = "BLOCK_TYPE_DUCT_FACE";
        private const string BlockTypeDuctOrBlock = "BLOCK_TYPE_DUCT_OR_BLOCK";

        /// <summary>
        /// Transaction names passed to Transaction.Start for each stage of DoTranBlock and
        /// ConnectInstancesOnMepCurves.
        /// </summary>
        private const string TransNamePlace = "TRANS_PLACE_FAMILY";
        private const string TransNameAlign = "TRANS_ALIGN_FAMILY";
        private const string TransNameAirTerminal = "TRANS_CONNECT_AIR_TERMINAL";
        private const string TransNameAdjust = "TRANS_ADJUST_FAMILY";
        private const string TransNameConnectGroup = "TRANS_GROUP_CONNECT";
        private const string TransNameConnect = "TRANS_CONNECT_MEP_CURVE";

        /// <summary>
        /// Message keys returned through errorMsg; other failures return literal message text or an
        /// exception's message instead.
        /// </summary>
        private const string MsgNoSameBlock = "MSG_NO_SAME_BLOCK";
        private const string MsgNoPlanLevel = "MSG_NO_PLAN_LEVEL";
        private const string MsgNoReferenceElement = "MSG_NO_REFERENCE_ELEMENT";
        private const string MsgNoVisible3DView = "MSG_NO_VISIBLE_3D_VIEW";
        private const string MsgLinkReferenceFailed = "MSG_LINK_REFERENCE_FAILED";
        private const string MsgProjectFailed = "MSG_PROJECT_FAILED";
        private const string MsgTwoLevelsBased = "MSG_TWO_LEVELS_BASED";
        private const string MsgViewBased = "MSG_VIEW_BASED";
        private const string MsgCurveBased = "MSG_CURVE_BASED";
        private const string MsgCurveBasedDetail = "MSG_CURVE_BASED_DETAIL";
        private const string MsgCurveDrivenStructural = "MSG_CURVE_DRIVEN_STRUCTURAL";
        private const string MsgAdaptive = "MSG_ADAPTIVE";
        private const string MsgInvalidPlacement = "MSG_INVALID_PLACEMENT";


        /// <summary>
        /// Chooses how GetGeometryCenterPtXY derives a block's XY point: from the insertion point
        /// when the block is axis-aligned, or from the centre of its axis-aligned bounding box.
        /// </summary>
        protected enum BlockCenterPtStyle
        {
            eBlockOrgin = 0,
            eBoxCenter,
        }


        /// <summary>
        /// The steps run in a required order: GetAllBlocks fills the block and circle lists and
        /// sets _dwgTransform, and both SearchSelectGeometryByReference and GetSameBlockByGeometry
        /// read them. If nothing is resolved from the pick, _selectGeometry and _allSameInstances
        /// end up null and DoTranBlock returns 0 with MsgNoSameBlock. InitLinkModels runs last;
        /// only the searches made during DoTranBlock read the link list.
        /// </summary>
        public TranCadBlock(ImportInstance cadLinkInstance, Reference selectReference)
        {
            _cadLinkInstance = cadLinkInstance;

            _selectReference = selectReference;

            _curDoc = cadLinkInstance.Document;

            GetAllBlocks(cadLinkInstance, out _allGeometryInstances, out _allCircles);

            //获取鼠标点击图形信息
            _selectGeometry = SearchSelectGeometryByReference(_allGeometryInstances, _allCircles, _dwgTransform, _selectReference);

            _allSameInstances = GetSameBlockByGeometry(_selectGeometry);

            InitLinkModels();//获取链接

        }

        /// <summary>
        /// Variant used by DoTranBlock's alignment pass, where every instance is of one type. The
        /// first call, with refRaryCenter null, measures that instance's geometry barycenter and
        /// location and hands both back through the refs. Later calls derive the barycenter as the
        /// stored one plus this instance's offset from the stored location. refLoction is captured
        /// before the first instance is moved, which keeps the pair consistent while later
        /// instances are still unmoved. Returns false on an invalid instance, a missing bounding
        /// box or any exception.
        /// </summary>
        protected bool AlignFamilyInstanceToBlockByOBB(FamilyInstance familyInstance, ref XYZ refRaryCenter, ref XYZ refLoction, GeometryObject blockInstance, bool bMoveInsertPt, out XYZ blockXAxis)
        {
            blockXAxis = XYZ.BasisX;

            try
            {
                if (!familyInstance.IsValidObject)
                {
                    return false;
                }

                // Model-space axis-aligned box of the family geometry; its centre and its longer
                // side give the family's reference axis.
                BoundingBoxXYZ familyBox = HMRevitAlgorithm.GetBoundingBox_ByGeometry(familyInstance);
                if (familyBox == null)
                {
                    return false;
                }

                
                //族图形包围盒的中心
                double familyBoxCenterPtX = (familyBox.Max.X + familyBox.Min.X)/2;
                double familyBoxCenterPtY = (familyBox.Max.Y + familyBox.Min.Y)/2;
                // The longer box side becomes the family's axis, and equal sides give BasisY.
                // Example: a box 2 ft long in X and 1 ft in Y gives BasisX.
                XYZ  familyWidthOrLength = (familyBox.Max.X - familyBox.Min.X) > (familyBox.Max.Y - familyBox.Min.Y) ?
                                            XYZ.BasisX : XYZ.BasisY;

                XYZ familyCenterPoint = null;

                if (refRaryCenter != null)
                {
                    //族中心点
                    XYZ loaction = null;
                    if (familyInstance.Location is LocationCurve)
                    {
                        // Curve-based families use the start point of their location curve as the
                        // location.
                        loaction = (familyInstance.Location as LocationCurve).Curve.GetEndPoint(0);
                    }
                    else
                    {
                        loaction = (familyInstance.Location as LocationPoint).Point;
                    }

                    //族几何信息的几何中心
                    familyCenterPoint = refRaryCenter + (loaction - refLoction);
                }
                else
                {
                    //族几何信息的几何中心,有可能为空
                    refRaryCenter = HMRevitAlgorithm.GetGeometryBaryCenter(familyInstance);
                    familyCenterPoint = refRaryCenter;

                    if (familyInstance.Location is LocationCurve)
                    {
                        refLoction = (familyInstance.Location as LocationCurve).Curve.GetEndPoint(0);
                    }
                    else
                    {
                        refLoction = (familyInstance.Location as LocationPoint).Point;
                    }
                }

                // Flips the axis so it points away from the side of the box centre where the
                // barycenter lies, which gives an asymmetric family a repeatable direction before
                // it is compared with the block.
                if ((new XYZ(familyCenterPoint.X - familyBoxCenterPtX, familyCenterPoint.Y - familyBoxCenterPtY, 0).Normalize()).DotProduct(familyWidthOrLength) > 0)
                {
                    familyWidthOrLength = -familyWidthOrLength;
                }


                double blockCenterPtX = 0.0;
                double blockCenterPtY = 0.0;

                // The import's total transform is used here, rather than _dwgTransform, to bring
                // the block's points into model space for the OBB.
                Transform oTotalCadTransform = _cadLinkInstance.GetTotalTransform();   //块的包围盒转换时需要链接的转换信息  需要用到

                // OBB of all block points flattened to XY; its centre becomes the target point and
                // its x axis the target direction.
                OBoundingBox2 block_Obb = GetOBB(blockInstance as GeometryInstance, oTotalCadTransform);  //块的OBB 包围盒结果
                bool bVecGemetry = true;
                if (block_Obb !=null)
                {
                    blockCenterPtX = block_Obb.Center.X;            //块的包围盒的中心点
                    blockCenterPtY = block_Obb.Center.Y;
                    blockXAxis = new XYZ(block_Obb._xVec.X, block_Obb._xVec.Y, 0).Normalize();
                    // The OBB axis is accepted only if world X or Y is parallel to it or some
                    // drawn edge of the block is; otherwise the fallback below replaces both
                    // centre and axis.
                    bVecGemetry = IsBlockHaveSameVecGeometry(blockInstance as GeometryInstance, blockXAxis, oTotalCadTransform);

                }

                // Fallback when no OBB was produced or its axis matches no drawn edge: the block's
                // AABB centre, and the block's own X axis carried through its insertion transform
                // and then the DWG transform.
                if (block_Obb == null || bVecGemetry == false)
                {
                    
                    GetGeometryCenterPtXY(blockInstance, BlockCenterPtStyle.eBoxCenter, out blockCenterPtX, out blockCenterPtY);   //块AABB 包围盒的中心点

                    //块的方位信息：找X轴   注意图块的朝向 还需要乘以转换信息
                    blockXAxis = ((blockInstance is GeometryInstance ? (blockInstance as GeometryInstance).Transform : Transform.Identity)).OfVector(XYZ.BasisX);
                    blockXAxis = _dwgTransform.OfVector(blockXAxis).Normalize();

                    if (blockInstance is GeometryInstance )
                    {
                        XYZ geometryInstanceCenter = GetGeometryInstanceCenter(blockInstance as GeometryInstance, oTotalCadTransform);
                        // Flips the fallback block axis with the same rule as the family axis,
                        // using the mean of the block's points as its barycenter; the OBB path
                        // applies no such flip.
                        if ((new XYZ(geometryInstanceCenter.X - blockCenterPtX, geometryInstanceCenter.Y - blockCenterPtY, 0).Normalize()).DotProduct(blockXAxis) > 0)
                        {
                            blockXAxis = -blockXAxis;
                        }
                    }

                }

                //移动和旋转族
                if (bMoveInsertPt)
                    {
                    //移动族的位置
                    XYZ cadInstPt = new XYZ(blockCenterPtX - familyBoxCenterPtX,
                            blockCenterPtY - familyBoxCenterPtY,
                            0);

                    // Moves in XY only, so the family's box centre lands on the block centre while
                    // the placed height is kept. Example: block centre (10,4) and family box
                    // centre (9,5) move the instance by (1,-1,0).
                    familyInstance.Location.Move(cadInstPt);
                 }
                 else
                 {
                     // 不需要偏移，还是维持原来的位置
                     Transform t = familyInstance.GetTransform();
                     // Without a move, the instance's own transform origin becomes the rotation
                     // pivot.
                     blockCenterPtX = t.Origin.X;
                     blockCenterPtY = t.Origin.Y;
                 }

                //旋转族实例的方向
                 XYZ familyInst_Pt = new XYZ(blockCenterPtX, blockCenterPtY, 0);
                // Vertical axis through the pivot; its length of 10 internal units only needs to
                // be nonzero.
                Line familyInstRotAxis = Line.CreateBound(familyInst_Pt, familyInst_Pt + 10 * XYZ.BasisZ);
                // Counter-clockwise angle about Z from the family axis to the block axis, in the
                // range 0 to 2π; angles within 0.01 rad of either end skip the rotation. Example:
                // family axis BasisX and block axis BasisY give π/2.
                double dRotAng = familyWidthOrLength.AngleOnPlaneTo(blockXAxis, XYZ.BasisZ);      //OBB 方向的夹角
                if (Math.Abs(dRotAng) > 0.01 && Math.Abs(2*Math.PI - dRotAng) > 0.01)
                {
                 familyInstance.Location.Rotate(familyInstRotAxis, dRotAng);
                 }

                //返回
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// 把族实例定位到CAD块上
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="blockInstance"></param>
        /// <param name="bMoveInsertPt">是否需要移动族的位置点</param>
        /// <param name="blockXAxis">返回块的方向</param>
        /// <returns></returns>
        protected bool AlignFamilyInstanceToBlockByOBB(FamilyInstance familyInstance, GeometryObject blockInstance, bool bMoveInsertPt, out XYZ blockXAxis)
        {
            // Same alignment as the ref overload, except that it measures this instance's own
            // barycenter on every call. PlaceOnDuctWithBranch calls it with bMoveInsertPt false,
            // so only the rotation is applied, and it takes the returned block direction to turn
            // the branch duct.
            blockXAxis = XYZ.BasisX;

            try
            {
                //使用OBB包围盒进行定位
                if (!familyInstance.IsValidObject)
                {
                    return false;
                }

                BoundingBoxXYZ familyBox = HMRevitAlgorithm.GetBoundingBox_ByGeometry(familyInstance);
                if (familyBox == null)
                {
                    return false;
                }

                //族图形包围盒的中心
                double familyBoxCenterPtX = (familyBox.Max.X + familyBox.Min.X) / 2;
                double familyBoxCenterPtY = (familyBox.Max.Y + familyBox.Min.Y) / 2;
                XYZ familyWidthOrLength = (familyBox.Max.X - familyBox.Min.X) > (familyBox.Max.Y - familyBox.Min.Y) ?
                                            XYZ.BasisX : XYZ.BasisY;


                //族几何信息的几何中心
                XYZ familyCenterPoint = HMRevitAlgorithm.GetGeometryBaryCenter(familyInstance);

                if ((new XYZ(familyCenterPoint.X - familyBoxCenterPtX, familyCenterPoint.Y - familyBoxCenterPtY, 0).Normalize()).DotProduct(familyWidthOrLength) > 0)
                {
                    familyWidthOrLength = -familyWidthOrLength;
                }


                double blockCenterPtX = 0.0;
                double blockCenterPtY = 0.0;

                Transform oTotalCadTransform = _cadLinkInstance.GetTotalTransform();   //块的包围盒转换时需要链接的转换信息  需要用到

                OBoundingBox2 block_Obb = GetOBB(blockInstance as GeometryInstance, oTotalCadTransform);  //块的OBB 包围盒结果
                bool bVecGemetry = true;
                if (block_Obb !=null)
                {
                    blockCenterPtX = block_Obb.Center.X;            //块的包围盒的中心点
                    blockCenterPtY = block_Obb.Center.Y;
                    blockXAxis = new XYZ(block_Obb._xVec.X, block_Obb._xVec.Y, 0).Normalize();
                    bVecGemetry = IsBlockHaveSameVecGeometry(blockInstance as GeometryInstance, blockXAxis, oTotalCadTransform);

                }

                if (block_Obb == null || bVecGemetry == false)
                {
                    
                    GetGeometryCenterPtXY(blockInstance, BlockCenterPtStyle.eBoxCenter, out blockCenterPtX, out blockCenterPtY);   //块AABB 包围盒的中心点

                    //块的方位信息：找X轴   注意图块的朝向 还需要乘以转换信息
                    blockXAxis = ((blockInstance is GeometryInstance ? (blockInstance as GeometryInstance).Transform : Transform.Identity)).OfVector(XYZ.BasisX);
                    blockXAxis = _dwgTransform.OfVector(blockXAxis).Normalize();

                    if (blockInstance is GeometryInstance)
                    {
                        XYZ geometryInstanceCenter = GetGeometryInstanceCenter(blockInstance as GeometryInstance, oTotalCadTransform);
                        if ((new XYZ(geometryInstanceCenter.X - blockCenterPtX, geometryInstanceCenter.Y - blockCenterPtY, 0).Normalize()).DotProduct(blockXAxis) > 0)
                        {
                            blockXAxis = -blockXAxis;
                        }
                    }

                }



                // PlaceOnDuctWithBranch passes false, so its pivot is the instance's transform
                // origin and the instance stays where it was placed.
                if (bMoveInsertPt)
                {
                    //移动族的位置
                    XYZ cadInstPt = new XYZ(blockCenterPtX - familyBoxCenterPtX,
                            blockCenterPtY - familyBoxCenterPtY,
                            0);

                    familyInstance.Location.Move(cadInstPt);
                }
                else
                {
                    // 不需要偏移，还是维持原来的位置
                    Transform t = familyInstance.GetTransform();
                    blockCenterPtX = t.Origin.X;
                    blockCenterPtY = t.Origin.Y;
                }

                //旋转族实例的方向
                XYZ familyInst_Pt = new XYZ(blockCenterPtX, blockCenterPtY, 0);
                Line familyInstRotAxis = Line.CreateBound(familyInst_Pt, familyInst_Pt + 10 * XYZ.BasisZ);
                double dRotAng = familyWidthOrLength.AngleOnPlaneTo(blockXAxis, XYZ.BasisZ);      //OBB 方向的夹角
                if (Math.Abs(dRotAng) > 0.01 && Math.Abs(2*Math.PI - dRotAng) > 0.01)
                {
                    familyInstance.Location.Rotate(familyInstRotAxis, dRotAng);
                }

                //返回
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// 将所有相同的图块转换为族实例
        /// </summary>
        /// <param name="userDefineUI">界面设置信息</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>成功放置的数量</returns>
        public int DoTranBlock(ComponentArrangementViewModel userDefineUI, out string errorMsg)
        {
            // Returns the number of instances created in the placement transaction; later passes
            // can fail without lowering it. errorMsg keeps the last non-empty message from any
            // block, so with several failures only one reason is reported. The placement
            // transaction is committed before the follow-up passes, which then work on existing
            // elements. Each pass has its own transaction, so a failed pass leaves earlier ones
            // committed.
            errorMsg = "";
            // Needs a chosen family type and at least one matched block.
            if (userDefineUI.SelectFamilySymbol == null || _selectGeometry == null || _allSameInstances == null || _allSameInstances.Count < 1)
            {
                errorMsg = MsgNoSameBlock;
                return 0;
            }

            // Instances are placed relative to the level of the current plan view; without one
            // nothing is placed.
            Level currentLevel = LevelTool.GetCurrentPlanViewLevel(_curDoc);
            if (currentLevel == null)
            {
                errorMsg = MsgNoPlanLevel;
                return 0;
            }

            try
            {
                // The family's placement type and hosting behaviour decide which placement routine
                // runs for every block.
                FamilyPlaceInfo familyPlaceInfo = GetSelectFamilySymbolPlaceInfo(userDefineUI.SelectFamilySymbol);
                // Work lists filled by PlaceFamilyInstance; each pairs a created instance with the
                // block, duct, face, host or curve it was placed against.
                List<Tuple<FamilyInstance, GeometryObject>> alignInstances = new List<Tuple<FamilyInstance, GeometryObject>>();
                List<Tuple<FamilyInstance, XYZ, Duct>> airTerminalInstances = new List<Tuple<FamilyInstance, XYZ, Duct>>();
                List<Tuple<FamilyInstance, XYZ, Face, Element>> wallInstances = new List<Tuple<FamilyInstance, XYZ, Face, Element>>();
                List<Tuple<FamilyInstance, Element>> sketchPlaneInstances = new List<Tuple<FamilyInstance, Element>>();
                List<Tuple<FamilyInstance, XYZ, XYZ, Duct>> ductFaceInstances = new List<Tuple<FamilyInstance, XYZ, XYZ, Duct>>();
                List<Tuple<FamilyInstance, MEPCurve>> mepCurveInstances = new List<Tuple<FamilyInstance, MEPCurve>>();

                //放置族实例
                Transaction placeTrans = new Transaction(_curDoc);
                placeTrans.Start(TransNamePlace);
                // The type is activated before NewFamilyInstance uses it.
                userDefineUI.SelectFamilySymbol.Activate();
                int placeCount = 0;
                foreach (GeometryObject block in _allSameInstances)
                {
                    // Each block is tried on its own, so an exception on one block is recorded and
                    // the loop goes on to the next.
                    try
                    {
                        string placeMsg = "";
                        if (PlaceFamilyInstance(block, currentLevel, familyPlaceInfo, userDefineUI.SelectFamilySymbol, userDefineUI.SelectFzTypeStr, MathTool.mmToRevit(userDefineUI.HeightOffset),
                            ref alignInstances, ref airTerminalInstances, ref ductFaceInstances, ref wallInstances, ref sketchPlaneInstances, ref mepCurveInstances, out placeMsg) != null)
                        {
                            placeCount++;
                        }

                        if (!string.IsNullOrEmpty(placeMsg))
                        {
                            errorMsg = placeMsg;
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMsg = ex.Message;
                    }
                }
                placeTrans.Commit();

                //按照图块的方向调整族实例
                if (alignInstances.Count > 0)
                {
                    Transaction alignTrans = new Transaction(_curDoc);
                    alignTrans.Start(TransNameAlign);
                    try
                    {
                        // Shared across the loop so the barycenter is measured only on the first
                        // instance; the ref overload of AlignFamilyInstanceToBlockByOBB fills
                        // them.
                        XYZ refBaryCenter = null;
                        XYZ refLocation = null;
                        foreach (Tuple<FamilyInstance, GeometryObject> alignItem in alignInstances)
                        {
                            FamilyInstance familyInstance = alignItem.Item1;
                            GeometryObject blockGeometry = alignItem.Item2;
                            // Keep-position mode rotates instances in place instead of moving them
                            // onto the block centre.
                            bool bMoveInsertPt = !userDefineUI.SelectCategroyStr.Equals(CategoryKeepPosition);
                            XYZ blockXAxis = XYZ.BasisX;
                            AlignFamilyInstanceToBlockByOBB(familyInstance, ref refBaryCenter, ref refLocation, blockGeometry, bMoveInsertPt, out blockXAxis);
                        }
                        alignTrans.Commit();
                    }
                    catch (Exception)
                    {
                        // Any exception undoes the whole alignment pass; the placed instances
                        // stay, because their transaction was already committed.
                        alignTrans.RollBack();
                    }
                }

                //风口与风管连接
                if (airTerminalInstances.Count > 0)
                {
                    Transaction airTerminalTrans = new Transaction(_curDoc);
                    airTerminalTrans.Start(TransNameAirTerminal);
                    try
                    {
                        foreach (Tuple<FamilyInstance, XYZ, Duct> airTerminalItem in airTerminalInstances)
                        {
                            // Item2, the terminal location, is not needed for the connection.
                            ConnectAirTerminal(_curDoc, airTerminalItem.Item1, airTerminalItem.Item3);
                        }
                        airTerminalTrans.Commit();
                    }
                    catch (Exception)
                    {
                        airTerminalTrans.RollBack();
                    }
                }

                //风管面上的设备转向
                if (ductFaceInstances.Count > 0)
                {
                    Transaction rotateTrans = new Transaction(_curDoc);
                    rotateTrans.Start(TransNameAdjust);
                    // Rotation failures are ignored one instance at a time, so one failure does
                    // not stop the others from being committed.
                    foreach (Tuple<FamilyInstance, XYZ, XYZ, Duct> ductFaceItem in ductFaceInstances)
                    {
                        try
                        {
                            RotateInstanceByFaceNormal(ductFaceItem.Item1, ductFaceItem.Item3, ductFaceItem.Item4);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    rotateTrans.Commit();
                }

                //墙面上的设备镜像
                if (wallInstances.Count > 0)
                {
                    Transaction mirrorTrans = new Transaction(_curDoc);
                    mirrorTrans.Start(TransNameAdjust);
                    foreach (Tuple<FamilyInstance, XYZ, Face, Element> wallItem in wallInstances)
                    {
                        try
                        {
                            MirrorInstanceOnWall(wallItem.Item1, wallItem.Item2, wallItem.Item3, wallItem.Item4);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    mirrorTrans.Commit();
                }

                //管线上的设备连接
                if (mepCurveInstances.Count > 0)
                {
                    // Runs in its own transaction group; grouping, sizing and splitting happen
                    // there.
                    ConnectInstancesOnMepCurves(mepCurveInstances);
                }

                return placeCount;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return 0;
            }
        }

        /// <summary>
        /// 获取选择块的名称和相同块的数量
        /// </summary>
        /// <param name="blockName">块名称</param>
        /// <param name="bIsCircle">是否为圆</param>
        /// <returns></returns>
        public int GetSelectBlockNumber(out string blockName, out bool bIsCircle)
        {
            // Returns the match count shown to the user and a display name. A circle gets the
            // category name of its graphics style. A block gets the text after the last dot of its
            // symbol name. Example: a symbol named A.dwg.Fan gives Fan, and a name without a dot
            // is kept whole. Returns 0 when nothing was picked.
            bIsCircle = false;
            blockName = "";
            if (_selectGeometry == null || _allSameInstances == null)
            {
                return 0;
            }

            if (_selectGeometry is Arc)
            {
                blockName = GetGeometryStyleName(_selectGeometry);
                bIsCircle = true;
            }
            else if (_selectGeometry is GeometryInstance)
            {
                Element blockSymbol = (_selectGeometry as GeometryInstance).Symbol;
                if (blockSymbol != null)
                {
                    blockName = blockSymbol.Name;
                    if (!string.IsNullOrEmpty(blockName))
                    {
                        string[] nameParts = blockName.Split(new char[] { '.' });
                        if (nameParts.Length != 0)
                        {
                            blockName = nameParts[nameParts.Length - 1];
                        }
                    }
                }
            }

            return _allSameInstances.Count;
        }

        /// <summary>
        /// 根据鼠标点击的位置搜索选择的块
        /// </summary>
        /// <param name="allGeometryInstances">所有块信息</param>
        /// <param name="allCircles">所有圆信息</param>
        /// <param name="dwgTransform">图纸的坐标变换</param>
        /// <param name="selectReference">选择的参照</param>
        /// <returns></returns>
        protected GeometryObject SearchSelectGeometryByReference(List<GeometryInstance> allGeometryInstances, List<Arc> allCircles, Transform dwgTransform, Reference selectReference)
        {
            // Finds blocks whose model-space XY box contains the pick point, ignoring blocks wider
            // or taller than 10000 mm. One hit is returned directly. With no hit, the object the
            // reference itself points to is returned, which can be a circle or another curve. With
            // several hits, the block with the shortest box diagonal wins, so a small block drawn
            // inside a larger one is chosen. Example: diagonals of 2 ft and 5 ft return the 2 ft
            // block.
            List<Tuple<GeometryInstance, BoundingBoxXYZ>> hitBlocks = new List<Tuple<GeometryInstance, BoundingBoxXYZ>>();
            foreach (GeometryInstance block in allGeometryInstances)
            {
                // Box of the block after mapping through the DWG transform, so it can be compared
                // with the model-space pick point.
                BoundingBoxXYZ blockBox = block.GetInstanceGeometry(dwgTransform).GetBoundingBox();
                double blockWidth = MathTool.RevitTomm(blockBox.Max.X - blockBox.Min.X);
                double blockHeight = MathTool.RevitTomm(blockBox.Max.Y - blockBox.Min.Y);
                //过大的块不考虑
                if (blockWidth <= 10000 && blockHeight <= 10000 && IsPointInBoxXY(selectReference.GlobalPoint, blockBox))
                {
                    hitBlocks.Add(new Tuple<GeometryInstance, BoundingBoxXYZ>(block, blockBox));
                }
            }

            if (hitBlocks.Count == 1)
            {
                return hitBlocks[0].Item1;
            }

            if (hitBlocks.Count <= 1)
            {
                return _cadLinkInstance.GetGeometryObjectFromReference(selectReference);
            }

            //多个块的时候取最小的块
            GeometryInstance smallestBlock = null;
            // Start value larger than any box diagonal that passes the 10000 mm filter.
            double minSize = 1000000;
            foreach (Tuple<GeometryInstance, BoundingBoxXYZ> hitBlock in hitBlocks)
            {
                BoundingBoxXYZ blockBox = hitBlock.Item2;
                double blockSize = blockBox.Min.DistanceTo(blockBox.Max);
                if (blockSize < minSize)
                {
                    minSize = blockSize;
                    smallestBlock = hitBlock.Item1;
                }
            }
            return smallestBlock;
        }

        /// <summary>
        /// 收集所有链接模型
        /// </summary>
        protected void InitLinkModels()
        {
            // Records every link instance whose linked document is loaded; unloaded links return
            // no document and are skipped. Ray and nearest-face searches loop over this list to
            // look into linked models.
            FilteredElementCollector collector = new FilteredElementCollector(_curDoc);
            collector.OfClass(typeof(RevitLinkInstance));
            foreach (Element element in collector)
            {
                RevitLinkInstance linkInstance = element as RevitLinkInstance;
                if (linkInstance == null)
                {
                    continue;
                }

                Document linkDocument = linkInstance.GetLinkDocument();
                if (linkDocument != null)
                {
                    _LinkDocs.Add(new Tuple<RevitLinkInstance, Document>(linkInstance, linkDocument));
                }
            }
        }

        /// <summary>
        /// 判断块中是否存在与OBB方向平行的图形
        /// </summary>
        /// <param name="block"></param>
        /// <param name="obbVec"></param>
        /// <param name="dwgTransform"></param>
        /// <returns></returns>
        protected bool IsBlockHaveSameVecGeometry(GeometryInstance block, XYZ obbVec, Transform dwgTransform)
        {
            // Checks whether the OBB direction matches a real edge of the block. Axes parallel to
            // world X or Y pass at once. Otherwise the first line, polyline segment or straight
            // solid edge found parallel to obbVec returns true. A nested instance is checked
            // recursively and its answer is returned. Arcs and other non-straight curves never
            // count.
            if (MEPCurveCommon.IsParallel(XYZ.BasisX, obbVec) || MEPCurveCommon.IsParallel(XYZ.BasisY, obbVec))
            {
                return true;
            }

            // Geometry is taken in model space with the given transform, so edge directions
            // compare with the model-space OBB axis.
            GeometryElement instanceGeometry = block.GetInstanceGeometry(dwgTransform);
            if (instanceGeometry != null)
            {
                IEnumerator<GeometryObject> enumerator = instanceGeometry.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    GeometryObject current = enumerator.Current;
                    if (current is Line)
                    {
                        if (HyXYZ.IsParallel((current as Line).Direction, obbVec))
                        {
                            return true;
                        }
                    }
                    else if (current is PolyLine)
                    {
                        IList<XYZ> coordinates = (current as PolyLine).GetCoordinates();
                        for (int i = 0; i < coordinates.Count - 1; i++)
                        {
                            if (HyXYZ.IsParallel(coordinates[i + 1] - coordinates[i], obbVec))
                            {
                                return true;
                            }
                        }
                    }
                    else if (current is Solid)
                    {
                        foreach (Edge edge in (current as Solid).Edges)
                        {
                            Curve edgeCurve = edge.AsCurve();
                            if (edgeCurve is Line && MEPCurveCommon.IsParallel((edgeCurve as Line).Direction, obbVec))
                            {
                                return true;
                            }
                        }
                    }
                    else if (current is GeometryInstance)
                    {
                        return IsBlockHaveSameVecGeometry(current as GeometryInstance, obbVec, dwgTransform);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 过滤相同块
        /// </summary>
        /// <param name="geometryObject">选择块信息</param>
        /// <returns></returns>
        private List<GeometryObject> GetSameBlockByGeometry(GeometryObject geometryObject)
        {
            // Blocks match when their symbol names are equal and their total drawn curve length
            // differs by less than 2 mm, which separates different drawings that share a name.
            // Circles match when their graphics-style category name is equal and their radii
            // differ by less than 0.1 mm. An item whose XY point lies within 10 mm of one already
            // kept is skipped, so stacked copies give one placement. A block without a symbol
            // yields an empty list; a null input yields null.
            if (geometryObject == null)
            {
                return null;
            }

            List<GeometryObject> returnSameBlockList = new List<GeometryObject>();
            if (geometryObject is GeometryInstance)
            {

                GeometryInstance selectGeometry = geometryObject as GeometryInstance;
                if (selectGeometry.Symbol == null)
                {
                    return returnSameBlockList;
                }

                string selectBlockName = selectGeometry.Symbol.Name;
                double selectBlockLength = GetGeometryLineLength(selectGeometry);
                foreach (GeometryInstance geometry in _allGeometryInstances)
                {

                    BoundingBoxXYZ selectGeometryRange = geometry.GetInstanceGeometry(_dwgTransform).GetBoundingBox();
                    double rangeLength = selectGeometryRange.Min.DistanceTo(selectGeometryRange.Max);//块范围的距离
                    if (geometry.Symbol.Name.Equals(selectBlockName) && !IsContainsInList(geometry, returnSameBlockList))//块名称相同 且未添加
                    {
                        // Example: a picked block whose lines total 4.000 ft accepts another
                        // totalling 4.005 ft, since 0.005 ft is about 1.5 mm.
                        if(Math.Abs(selectBlockLength - GetGeometryLineLength(geometry)) < MathTool.mmToRevit(2))
                        {
                            returnSameBlockList.Add(geometry);
                        }
                    }
                }
            }
            else if (geometryObject is Arc)
            {
                Arc selectArc = geometryObject as Arc;
                string selectStyleName = GetGeometryStyleName(selectArc);
                double selectArcRadius = selectArc.Radius;
                foreach (Arc circle in _allCircles)
                {
                    if (!GetGeometryStyleName(circle).Equals(selectStyleName))    //显示属性不同
                    {
                        continue;
                    }

                    if (Math.Abs(circle.Radius - selectArcRadius) >= MathTool.mmToRevit(0.1))  //圆半径不同
                    {
                        continue;
                    }

                    if (IsContainsInList(circle, returnSameBlockList))  //已经添加过
                    {
                        continue;
                    }

                    returnSameBlockList.Add(circle);
                }

            }
            return returnSameBlockList;
        }

        /// <summary>
        /// 获取几何图形显示名称
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private string GetGeometryStyleName(GeometryObject geometry)
        {
            // Returns the category name of the object's graphics style, or an empty string when
            // the style or its category is missing; circles without a style therefore all match
            // each other.
            string styleName = "";
            GraphicsStyle style = _curDoc.GetElement(geometry.GraphicsStyleId) as GraphicsStyle;
            if (style != null && style.GraphicsStyleCategory != null)
            {
                styleName = style.GraphicsStyleCategory.Name;
            }

            return styleName;
        }

        /// <summary>
        /// 判断是否已经包含指定块
        /// </summary>
        /// <param name="geometry"></param>
        /// <returns></returns>
        private bool IsContainsInList(GeometryObject geometry, List<GeometryObject> list)
        {
            // Compares XY points from GetGeometryCenterPtXY in insertion-point mode; any stored
            // item within 10 mm counts as the same placement. The whole list is scanned for every
            // candidate, so the cost grows with the square of the match count.
            double geometryCenterX = 0;
            double geometryCenterY = 0;
            GetGeometryCenterPtXY(geometry, BlockCenterPtStyle.eBlockOrgin, out geometryCenterX, out geometryCenterY);
            XYZ geometryPt = new XYZ(geometryCenterX, geometryCenterY, 0); //几何中心信息

            foreach (GeometryObject gemotry in list)
            {

                double centerX = 0;
                double centerY = 0;
                GetGeometryCenterPtXY(gemotry, BlockCenterPtStyle.eBlockOrgin, out centerX, out centerY);
                XYZ ptCenter = new XYZ(centerX, centerY, 0);

                if (geometryPt.DistanceTo(ptCenter) < MathTool.mmToRevit(10))  //块的中心比较
                {
                    return true;
                }
            }



            return false;
        }

        /// <summary>
        /// 是否在包围盒内判断
        /// </summary>
        /// <param name="point"></param>
        /// <param name="box"></param>
        /// <returns></returns>
        private bool IsPointInBoxXY(XYZ point, BoundingBoxXYZ box)
        {
            // Ignores Z and counts points on the box edges as inside.
            XYZ max = box.Max;
            XYZ min = box.Min;
            if (point.X >= min.X && point.X <= max.X && point.Y >= min.Y && point.Y <= max.Y)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取块中包含的子块
        /// </summary>
        /// <param name="geometryInstance"></param>
        /// <returns></returns>
        private List<GeometryInstance> GetChildGeometryInstances(GeometryInstance geometryInstance)
        {
            // Returns only the direct child instances in the block's symbol geometry, without
            // recursion and in symbol coordinates.
            List<GeometryInstance> list = new List<GeometryInstance>();
            GeometryElement symbolGeometry = geometryInstance.GetSymbolGeometry();
            if (symbolGeometry != null)
            {
                IEnumerator<GeometryObject> enumerator = symbolGeometry.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    GeometryObject current = enumerator.Current;
                    if (current is GeometryInstance)
                    {
                        list.Add(current as GeometryInstance);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 收集图纸中的信息
        /// </summary>
        /// <param name="importInstance"></param>
        /// <param name="allBlocks"></param>
        /// <param name="allCircles"></param>
        private void GetAllBlocks(ImportInstance importInstance, out List<GeometryInstance> allBlocks, out List<Arc> allCircles)
        {
            // Reads the import's geometry as seen in the active view, then looks one level into
            // each top-level instance's symbol geometry. Child instances become blocks and full
            // circles become circles. Deeper nesting is not collected here. An error while reading
            // one instance's symbol geometry is ignored, so the others are still scanned.
            allBlocks = new List<GeometryInstance>();
            allCircles = new List<Arc>();
            Options options = importInstance.Document.Application.Create.NewGeometryOptions();
            options.ComputeReferences = true;
            options.View = importInstance.Document.ActiveView;
            IEnumerator<GeometryObject> enumerator = importInstance.get_Geometry(options).GetEnumerator();
            while (enumerator.MoveNext())
            {
                GeometryObject current = enumerator.Current;
                if (current is GeometryInstance)
                {
                    GeometryInstance geometryInstance = current as GeometryInstance;

                    if (_dwgTransform == null)
                    {
                        // Only the first top-level instance's transform is kept; every block and
                        // circle is later mapped with it, including those found under other
                        // top-level instances.
                        _dwgTransform = geometryInstance.Transform;
                    }

                    try
                    {
                        GeometryElement symbolGeometry = geometryInstance.GetSymbolGeometry();
                        if (symbolGeometry != null)
                        {
                            IEnumerator<GeometryObject> symbolEnumerator = symbolGeometry.GetEnumerator();
                            while (symbolEnumerator.MoveNext())
                            {
                                GeometryObject symbolChild = symbolEnumerator.Current;
                                if (!(symbolChild is GeometryInstance))
                                {
                                    if (symbolChild is Arc)
                                    {

                                        Arc arc = symbolChild as Arc;
                                        // IsCyclic without bounds identifies a full circle; arcs
                                        // that are only part of a circle are left out.
                                        if (arc.IsCyclic && !arc.IsBound)
                                        {
                                            allCircles.Add(arc);
                                        }
                                    }
                                }
                                else
                                {
                                    allBlocks.Add(symbolChild as GeometryInstance);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        #region"  族放置
        /// <summary>
        /// 按照族的放置类型放置族实例
        /// </summary>
        private FamilyInstance PlaceFamilyInstance(GeometryObject blockGeometry, Level level, FamilyPlaceInfo familyPlaceInfo, FamilySymbol familySymbol, string blockTypeStr, double heightOffset,
            ref List<Tuple<FamilyInstance, GeometryObject>> alignInstances, ref List<Tuple<FamilyInstance, XYZ, Duct>> airTerminalInstances,
            ref List<Tuple<FamilyInstance, XYZ, XYZ, Duct>> ductFaceInstances, ref List<Tuple<FamilyInstance, XYZ, Face, Element>> wallInstances,
            ref List<Tuple<FamilyInstance, Element>> sketchPlaneInstances, ref List<Tuple<FamilyInstance, MEPCurve>> mepCurveInstances, out string errorMsg)
        {
            // Chooses a placement routine from the placement type, the family category name and
            // the block type string, then adds the result to the work list its follow-up pass
            // needs. One-level families in the three MEP curve categories are placed at the block
            // and paired with the curve found there. Air terminals go to a duct face or duct
            // branch. Other one-level families use a 3D-view ray for the reference type or the
            // block centre, then join the alignment list. Unsupported placement types return only
            // a message key, and nothing placed returns null.
            errorMsg = "";
            FamilyInstance familyInstance = null;
            string placeMsg = "";

            if (familyPlaceInfo._placeType == FamilyPlacementType.OneLevelBased)
            {
                string categoryName = familySymbol.Family.FamilyCategory.Name;
                if (!categoryName.Equals(CategoryCableTray) && !categoryName.Equals(CategoryConduit) && !categoryName.Equals(CategoryDuct))
                {
                    if (categoryName.Equals(CategoryAirTerminal))
                    {
                        // Air terminals with a block type outside the duct-side, duct-face,
                        // duct-or-block and duct-branch keys get no instance and no message.
                        if (!blockTypeStr.Equals(BlockTypeDuctSide) && !blockTypeStr.Equals(BlockTypeDuctFace) && !blockTypeStr.Equals(BlockTypeDuctOrBlock))
                        {
                            if (blockTypeStr.Equals(BlockTypeDuctBranch))
                            {
                                familyInstance = PlaceOnDuctWithBranch(blockGeometry, level, familySymbol, blockTypeStr, heightOffset, out placeMsg);
                            }
                        }
                        else
                        {
                            familyInstance = PlaceOnDuctFace(blockGeometry, level, familySymbol, blockTypeStr, heightOffset, ref airTerminalInstances, out placeMsg);
                            // The duct-or-block type falls back to a plain block-centre placement
                            // when no duct face is found, and that instance is then aligned to its
                            // block.
                            if (familyInstance == null && blockTypeStr.Equals(BlockTypeDuctOrBlock))
                            {
                                object refObject = null;
                                familyInstance = PlaceByBlockCenter(blockGeometry, level, familySymbol, blockTypeStr, heightOffset, out refObject, out placeMsg);
                                if (familyInstance != null)
                                {
                                    alignInstances.Add(new Tuple<FamilyInstance, GeometryObject>(familyInstance, blockGeometry));
                                }
                            }
                        }
                    }
                    else if (blockTypeStr.Equals(BlockTypeByReference))
                    {
                        familyInstance = PlaceByReferenceIntersector(blockGeometry, level, familySymbol, blockTypeStr, heightOffset, ref alignInstances, out placeMsg);
                    }
                    else
                    {
                        object refObject = null;
                        familyInstance = PlaceByBlockCenter(blockGeometry, level, familySymbol, blockTypeStr, heightOffset, out refObject, out placeMsg);
                        if (familyInstance != null)
                        {
                            alignInstances.Add(new Tuple<FamilyInstance, GeometryObject>(familyInstance, blockGeometry));
                        }
                    }
                }
                else
                {
                    //管线上的设备
                    object refObject = null;
                    familyInstance = PlaceByBlockCenter(blockGeometry, level, familySymbol, blockTypeStr, heightOffset, out refObject, out placeMsg);
                    // Only instances placed against a found MEP curve are queued for sizing,
                    // splitting and connecting.
                    if (familyInstance != null && refObject != null)
                    {
                        mepCurveInstances.Add(new Tuple<FamilyInstance, MEPCurve>(familyInstance, (MEPCurve)refObject));
                    }
                }
            }
            else if (familyPlaceInfo._placeType == FamilyPlacementType.OneLevelBasedHosted)
            {
                familyInstance = PlaceOnHost(familyPlaceInfo, blockGeometry, level, familySymbol, blockTypeStr, heightOffset, ref alignInstances, ref wallInstances, out placeMsg);
            }
            else if (familyPlaceInfo._placeType == FamilyPlacementType.WorkPlaneBased)
            {
                if (blockTypeStr.Equals(BlockTypeByReference))
                {
                    familyInstance = PlaceByReferenceIntersector(blockGeometry, level, familySymbol, blockTypeStr, heightOffset, ref alignInstances, out placeMsg);
                }
                else
                {
                    familyInstance = PlaceFaceBasedInstance(blockGeometry, level, familySymbol, blockTypeStr, heightOffset, ref alignInstances, ref sketchPlaneInstances, ref ductFaceInstances, out placeMsg);
                }
            }
            else if (familyPlaceInfo._placeType == FamilyPlacementType.TwoLevelsBased)
            {
                placeMsg = MsgTwoLevelsBased;
            }
            else if (familyPlaceInfo._placeType == FamilyPlacementType.ViewBased)
            {
                placeMsg = MsgViewBased;
            }
            else if (familyPlaceInfo._placeType == FamilyPlacementType.CurveBased)
            {
                placeMsg = MsgCurveBased;
            }
            else if (familyPlaceInfo._placeType == FamilyPlacementType.CurveBasedDetail)
            {
                placeMsg = MsgCurveBasedDetail;
            }
            else if (familyPlaceInfo._placeType == FamilyPlacementType.CurveDrivenStructural)
            {
                placeMsg = MsgCurveDrivenStructural;
            }
            else if (familyPlaceInfo._placeType == FamilyPlacementType.Adaptive)
            {
                placeMsg = MsgAdaptive;
            }
            else if (familyPlaceInfo._placeType == FamilyPlacementType.Invalid)
            {
                placeMsg = MsgInvalidPlacement;
            }

            if (!string.IsNullOrEmpty(placeMsg))
            {
                errorMsg = placeMsg;
            }
            return familyInstance;
        }

        /// <summary>
        /// 放置方式：按块的中心点放置
        /// </summary>
        /// <param name="blockGeometry"></param>
        /// <param name="level"></param>
        /// <param name="familySymbol"></param>
        /// <param name="blockTypeStr"></param>
        /// <param name="heightOffset"></param>
        /// <param name="refObject">找到的参照对象</param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private FamilyInstance PlaceByBlockCenter(GeometryObject blockGeometry, Level level, FamilySymbol familySymbol, string blockTypeStr, double heightOffset, out object refObject, out string errorMsg)
        {
            // Computes the block's XY point, finds a height, checks for an instance of the same
            // type already there, and creates the instance. MEP curve categories use the
            // insertion-point mode and other categories use the box centre. When the block type
            // allows editing the height, the dialog offset is the height. Otherwise a ray from the
            // level finds a reference, and the hit's Z relative to the level is used. Every
            // failure returns null with a message.
            errorMsg = "";
            refObject = null;
            try
            {
                double dBlockCenterPtX = 0.0;
                double dBlockCenterPtY = 0.0;

                if (familySymbol.Family.FamilyCategory.Name.Equals("电缆桥架") ||             //电缆桥架 线管 风管
                    familySymbol.Family.FamilyCategory.Name.Equals("线管") ||
                    familySymbol.Family.FamilyCategory.Name.Equals("风管"))
                {
                    //获取几何中心信息
                    GetGeometryCenterPtXY(blockGeometry, BlockCenterPtStyle.eBlockOrgin, out dBlockCenterPtX, out dBlockCenterPtY);
                }
                else
                {
                    GetGeometryCenterPtXY(blockGeometry, BlockCenterPtStyle.eBoxCenter, out dBlockCenterPtX, out dBlockCenterPtY);
                }

                double placeHeight = 0.0;
                Element refElement = null;
                // A ray is cast when the type's height is fixed, and also for the interior-wall
                // block type, whose ray starts at the offset height instead of 10 mm above the
                // level.
                if (!SupportCategoryInfo.CanHeightBeEdit(blockTypeStr) || blockTypeStr == "添加内墙图块" )           //设备基础
                {
                    XYZ rayOrigin = null;

                    if (blockTypeStr == "添加内墙图块")
                    {
                        rayOrigin = new XYZ(dBlockCenterPtX, dBlockCenterPtY, level.Elevation + heightOffset);

                    }
                    else
                    {
                        rayOrigin = new XYZ(dBlockCenterPtX, dBlockCenterPtY, level.Elevation + MathTool.mmToRevit(10));

                    }

                    XYZ rayDirection = XYZ.BasisZ;
                    double rayLength = MathTool.mmToRevit(10000);
                    // Search types, ray direction and ray length come from SupportCategoryInfo;
                    // the defaults above are overwritten through the out parameters.
                    List<Type> list = SupportCategoryInfo.GetSearchTypes(blockTypeStr, out rayDirection, out rayLength);



                    XYZ rayOut = null;
                    // A downward ray starts 1000 mm above the level instead of 10 mm, so its
                    // search range begins above the level.
                    if (rayDirection.IsAlmostEqualTo(-XYZ.BasisZ, MathTool.mmToRevit(0.1)))
                    {
                        rayOrigin = new XYZ(dBlockCenterPtX, dBlockCenterPtY, level.Elevation + MathTool.mmToRevit(1000));

                    }
                    RevitLinkInstance linkInstance = null;

                    bool bIsRunning = true;
                    if (familySymbol.Family.FamilyCategory.Name.Equals("电缆桥架") ||             //电缆桥架 线管 风管
                        familySymbol.Family.FamilyCategory.Name.Equals("线管") ||
                        familySymbol.Family.FamilyCategory.Name.Equals("风管"))
                    {
                        bIsRunning = false;
                        // For MEP curve families the curve is found by looking along the view
                        // direction; the curve returned becomes refObject and is later split
                        // around the instance.
                        refObject = FindMepCurveAlongView(rayOrigin, rayDirection, rayLength, out rayOut);
                    }
                    else
                    {
                        // Other families search faces of the given types in the host model only,
                        // because the link flag is false here; the face found becomes refObject.
                        refObject = SearchReferenceByRay(rayOrigin, rayDirection, rayLength, list, false, out rayOut, out linkInstance, out refElement, bIsRunning);
                    }

                    if (refObject == null)
                    {
                        errorMsg = "指定范围内无有效参照面，请修改后重新放置设备基础。";
                        return null;
                    }
                    // The height is relative to the level, since CreateFamilyInstanceAtPoint adds
                    // the level elevation back. Example: a level at 10 ft and a hit at 12.5 ft
                    // give 2.5 ft.
                    placeHeight = rayOut.Z - level.Elevation;
                }
                else
                {
                    placeHeight = heightOffset;
                }



                // The duplicate check uses the absolute elevation, while the location passed on is
                // relative to the level.
                if (!IsOverlapSameBlock(new XYZ(dBlockCenterPtX, dBlockCenterPtY, placeHeight + level.Elevation), familySymbol))
                {
                    XYZ location = new XYZ(dBlockCenterPtX, dBlockCenterPtY, placeHeight);
                    return CreateFamilyInstanceAtPoint(familySymbol, level, location);
                }
                errorMsg = "指定位置已存在设备图元";
                return null;
            }
            catch (Exception eee)
            {
                errorMsg = eee.Message;
                return null;
            }
        }

        /// <summary>
        /// 在指定位置创建族实例
        /// </summary>
        /// <param name="familySymbol"></param>
        /// <param name="level"></param>
        /// <param name="location">相对标高的位置</param>
        /// <returns></returns>
        private FamilyInstance CreateFamilyInstanceAtPoint(FamilySymbol familySymbol, Level level, XYZ location)
        {
            // Creates the instance at the origin on the level and moves it by the level-relative
            // location, so its point is expected at location plus the level elevation. Example: a
            // level at 3000 mm and a location Z of 500 mm expect Z 3500 mm. If the result lands
            // within 10 mm of that point the instance is kept. Otherwise, or when its location is
            // not a point, it is deleted and created again directly at location on the level.
            FamilyInstance familyInstance = _curDoc.Create.NewFamilyInstance(new XYZ(0, 0, 0), familySymbol, level, StructuralType.NonStructural);

            //move
            if (familyInstance == null)
            {
                return null;
            }

            familyInstance.Location.Move(location);
            XYZ point2 = new XYZ(location.X, location.Y, location.Z + level.Elevation);
            LocationPoint locationPoint = familyInstance.Location as LocationPoint;
            if (locationPoint != null)
            {
                if (locationPoint == null || locationPoint.Point.DistanceTo(point2) <= MathTool.mmToRevit(10))
                {
                    return familyInstance;
                }
            }


            _curDoc.Delete(familyInstance.Id);
            return _curDoc.Create.NewFamilyInstance(location, familySymbol, level, StructuralType.NonStructural);
        }

        /// <summary>
        /// 通过三维视图中的射线查找参照放置族
        /// </summary>
        private FamilyInstance PlaceByReferenceIntersector(GeometryObject blockGeometry, Level level, FamilySymbol familySymbol, string blockTypeStr, double heightOffset, ref List<Tuple<FamilyInstance, GeometryObject>> alignInstances, out string errorMsg)
        {
            // Places at the first surface that a ReferenceIntersector ray hits from the block's
            // box centre at the level elevation, searching linked models too. The intersector
            // needs a 3D view; the first non-template 3D view that shows the category of any
            // candidate element is used. The candidate list only gates that view choice, since the
            // intersector filters by the first search type alone. The instance is then queued for
            // block alignment.
            errorMsg = "";
            try
            {
                double dBlockCenterPtX = 0.0;
                double dBlockCenterPtY = 0.0;
                GetGeometryCenterPtXY(blockGeometry, BlockCenterPtStyle.eBoxCenter, out dBlockCenterPtX, out dBlockCenterPtY);

                double placeHeight = 0.0;
                XYZ rayDirection = XYZ.BasisZ;
                double rayLength = MathTool.mmToRevit(10000);
                List<Type> searchTypes = SupportCategoryInfo.GetSearchTypes(blockTypeStr, out rayDirection, out rayLength);

                //收集参照构件
                List<Element> searchElements = new List<Element>();
                foreach (Type searchType in searchTypes)
                {
                    FilteredElementCollector collector = new FilteredElementCollector(_curDoc);
                    // Every element of each search type in the host model, gathered only to choose
                    // a 3D view.
                    collector.OfClass(searchType);
                    foreach (Element element in collector)
                    {
                        searchElements.Add(element);
                    }
                }

                if (searchElements.Count < 1)
                {
                    errorMsg = MsgNoReferenceElement;
                    return null;
                }

                View3D view3D = GetView3DShowingElements(_curDoc, searchElements);
                if (view3D == null)
                {
                    errorMsg = MsgNoVisible3DView;
                    return null;
                }

                XYZ rayOrigin = new XYZ(dBlockCenterPtX, dBlockCenterPtY, level.Elevation);
                // The ray starts at the level elevation and may end on any reference target,
                // including ones in links.
                ReferenceWithContext referenceWithContext = FindNearestReference(rayOrigin, rayDirection, searchTypes, view3D, FindReferenceTarget.All, true);
                if (referenceWithContext == null)
                {
                    errorMsg = MsgNoReferenceElement;
                    return null;
                }

                // Hit elevation relative to the level, as CreateFamilyInstanceAtPoint expects.
                placeHeight = referenceWithContext.GetReference().GlobalPoint.Z - level.Elevation;
                if (IsOverlapSameBlock(new XYZ(dBlockCenterPtX, dBlockCenterPtY, placeHeight + level.Elevation), familySymbol))
                {
                    errorMsg = "指定位置已存在设备图元";
                    return null;
                }

                XYZ location = new XYZ(dBlockCenterPtX, dBlockCenterPtY, placeHeight);
                FamilyInstance familyInstance = CreateFamilyInstanceAtPoint(familySymbol, level, location);
                if (familyInstance != null)
                {
                    alignInstances.Add(new Tuple<FamilyInstance, GeometryObject>(familyInstance, blockGeometry));
                }
                return familyInstance;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 获取最近的墙体 即构件信息
        /// </summary>
        /// <param name="familyPlaceInfo"></param>
        /// <param name="blockGeometry"></param>
        /// <param name="level"></param>
        /// <param name="familySymbol"></param>
        /// <param name="blockTypeStr"></param>
        /// <param name="heightOffset"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private FamilyInstance PlaceOnHost(FamilyPlaceInfo familyPlaceInfo, GeometryObject blockGeometry, Level level, FamilySymbol familySymbol, string blockTypeStr, double heightOffset, ref List<Tuple<FamilyInstance, GeometryObject>> alignInstances, ref List<Tuple<FamilyInstance, XYZ, Face, Element>> wallInstances, out string errorMsg)
        {

            // Places a hosted family. With a fixed height, a vertical ray from 10 mm above the
            // level finds a face, and the instance is created at the hit point with that face's
            // element as host. Door, window, wall and column block types are then aligned only
            // when the hit face is horizontal. With an editable height, the nearest element of the
            // first search type is used, with the instance on its nearest face and queued for the
            // mirror pass. That search runs only for hosting value 1; otherwise the message names
            // the host.
            errorMsg = "";
            try
            {
                double mainHeight = heightOffset;//族的高度尺寸 

                double dBlockCenterPtX = 0.0;
                double dBlockCenterPtY = 0.0;
                BlockCenterPtStyle blockCenterStyle = BlockCenterPtStyle.eBlockOrgin;
                // These three block-type strings use the box centre; all other types use the
                // insertion-point mode.
                if (blockTypeStr == "添加门窗图块" || blockTypeStr == "添加墙体图块" || blockTypeStr == "添加柱图块")
                {
                    blockCenterStyle = BlockCenterPtStyle.eBoxCenter;
                }
                GetGeometryCenterPtXY(blockGeometry, blockCenterStyle, out dBlockCenterPtX, out dBlockCenterPtY);           //获取几何中心信息
                

                XYZ rayDirection = XYZ.BasisZ;
                double rayLength = MathTool.mmToRevit(10000);
                List<Type> list = SupportCategoryInfo.GetSearchTypes(blockTypeStr, out rayDirection, out rayLength);

                if (!SupportCategoryInfo.CanHeightBeEdit(blockTypeStr))                //不能修改标高的时候，按照默认高度10MM寻找参照物
                {
                    XYZ rayOrigin = new XYZ(dBlockCenterPtX, dBlockCenterPtY, level.Elevation + MathTool.mmToRevit(10));
                    XYZ rayOut = null;
                    RevitLinkInstance linkInstance = null;
                    Element element = null;
                    // Face mode in the host model only; element receives the owner of the hit
                    // face.
                    Face face = (Face)SearchReferenceByRay(rayOrigin, rayDirection, rayLength, list, false, out rayOut, out linkInstance, out element, true);

                    if (element == null)
                    {
                        errorMsg = "指定范围内无有效参照面，请修改后重新放置设备基础。";
                        return null;
                    }
                    else
                    {


                        if (!IsOverlapSameBlock(rayOut, familySymbol))
                        {
                            // The normal is taken at the middle of the face's UV box.
                            BoundingBoxUV bBox = face.GetBoundingBox();
                            //UV中点
                            UV point_UV = (bBox.Max + bBox.Min) / 2;
                            //面法线
                            XYZ point_Normal = face.ComputeNormal(point_UV);
                            point_Normal = point_Normal.Normalize();

                            // The element owning the hit face becomes the host of the new
                            // instance.
                            FamilyInstance instance = _curDoc.Create.NewFamilyInstance(rayOut, familySymbol, element, StructuralType.NonStructural);

                            if (blockTypeStr == "添加门窗图块" || blockTypeStr == "添加墙体图块" || blockTypeStr == "添加柱图块")
                            {
                                if (point_Normal.IsAlmostEqualTo(XYZ.BasisZ, MathTool.mmToRevit(0.1)) ||
                               point_Normal.IsAlmostEqualTo(-XYZ.BasisZ, MathTool.mmToRevit(0.1)))
                                {
                                    if (instance != null)
                                    {
                                        alignInstances.Add(new Tuple<FamilyInstance, GeometryObject>(instance, blockGeometry));
                                    }
                                }
                            }


                            return instance;
                        }
                        else
                        {
                            errorMsg = "指定位置已存在设备图元";
                            return null;
                        }

                    }
                }
                else
                {
                    XYZ rayOrigin = new XYZ(dBlockCenterPtX, dBlockCenterPtY, level.Elevation + mainHeight);
                    Element element = null;
                    Face nearestFace = null;
                    XYZ projectPoint = rayOrigin;

                    if (familyPlaceInfo._iHostType == 1)
                    {
                        element = FindNearestHostElement(rayOrigin, list, out nearestFace, out projectPoint);
                    }


                    if (element == null)
                    {
                        errorMsg = "指定范围内无有效参照" + familyPlaceInfo._strHost;
                        return null;
                    }
                    else
                    {

                        if (!IsOverlapSameBlock(projectPoint, familySymbol))
                        {

                            FamilyInstance instance = _curDoc.Create.NewFamilyInstance(projectPoint, familySymbol, element, StructuralType.NonStructural);
                            // Queued with the projected point and face so MirrorInstanceOnWall can
                            // compare the instance's facing with the face normal.
                            wallInstances.Add(new Tuple<FamilyInstance, XYZ, Face, Element>(instance, projectPoint, nearestFace, element));

                            return instance;
                        }
                        else
                        {
                            errorMsg = "指定位置已存在设备图元";
                            return null;
                        }
                    }


                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 墙面
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="location"></param>
        /// <param name="face"></param>
        /// <param name="hostElement"></param>
        private void MirrorInstanceOnWall(FamilyInstance familyInstance, XYZ location, Face face, Element hostElement)
        {

            // Acts only on wall hosts whose instance can be mirrored. When the instance faces
            // within 10° of the opposite of the face normal (angle above 170°), it is mirrored
            // across a plane with that normal placed 100 mm behind the location. The original is
            // then deleted, leaving only the mirrored copy. Reflecting the location across that
            // plane moves the point 200 mm against the normal. Exceptions are swallowed.
            try
            {
                if (familyInstance != null && hostElement != null && face != null && hostElement is Wall && ElementTransformUtils.CanMirrorElement(_curDoc, familyInstance.Id))
                {
                    XYZ facingOrientation = familyInstance.FacingOrientation.Normalize();
                    BoundingBoxUV bBox = face.GetBoundingBox();
                    UV point_UV = (bBox.Max + bBox.Min) / 2;    //UV中点
                    XYZ point_Normal = face.ComputeNormal(point_UV);  //面法线
                    point_Normal = point_Normal.Normalize();
                    //朝向与面法线相反时镜像
                    if (facingOrientation.AngleTo(point_Normal) * 180 / Math.PI > 170)
                    {
                        Plane thePlane = new Plane(point_Normal, (location - MathTool.mmToRevit(100) * point_Normal));

                        ElementTransformUtils.MirrorElement(_curDoc, familyInstance.Id, thePlane);
                        _curDoc.Delete(familyInstance.Id);
                    }
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// 获取构件上离指定点最近的面
        /// </summary>
        /// <param name="element"></param>
        /// <param name="point"></param>
        /// <param name="nearestFace">最近的面</param>
        /// <param name="projectPoint">点在最近面上的投影</param>
        /// <returns>最近的距离</returns>
        private double GetNearestFaceDistance(Element element, XYZ point, out Face nearestFace, out XYZ projectPoint)
        {
            // Projects the point onto each face of the element and keeps the closest projection;
            // with no successful projection the distance stays 1000000 and the point comes back
            // unchanged.
            projectPoint = point;
            double minDistance = 1000000;
            nearestFace = null;
            foreach (Face face in GetFacesFromElement(element))
            {
                IntersectionResult projectResult = face.Project(point);
                if (projectResult != null && projectResult.Distance < minDistance)
                {
                    minDistance = projectResult.Distance;
                    projectPoint = projectResult.XYZPoint;
                    nearestFace = face;
                }
            }
            return minDistance;
        }

        /// <summary>
        /// 风管面上放置设备
        /// </summary>
        /// <param name="blockGeometry"></param>
        /// <param name="level"></param>
        /// <param name="familySymbol"></param>
        /// <param name="blockTypeStr"></param>
        /// <param name="heightOffset"></param>
        /// <param name="airTerminalInstances"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private FamilyInstance PlaceOnDuctFace(GeometryObject blockGeometry, Level level, FamilySymbol familySymbol, string blockTypeStr, double heightOffset, ref List<Tuple<FamilyInstance, XYZ, Duct>> airTerminalInstances, out string errorMsg)
        {
            // Places an air terminal against a duct. With a fixed height the face comes from a
            // vertical ray 10 mm above the level. Otherwise it is the nearest duct side face near
            // the block point at the offset height, and the point is carried through the duct axis
            // onto that face. The instance is turned upright, rotated about Z until its first
            // connector's X axis follows the duct, then rotated about the duct direction until the
            // connector's Z axis points into the face. Instances on a Duct are queued for
            // ConnectAirTerminal.
            errorMsg = "";
            try
            {
                //获取几何信息的中心点，考虑到参照物可能会发生转折，因此按照图块插入点获取
                double dBlockCenterX = 0.0;
                double dBlockCenterY = 0.0;
                GetGeometryCenterPtXY(blockGeometry, BlockCenterPtStyle.eBlockOrgin, out dBlockCenterX, out dBlockCenterY);

                XYZ rayDirection = XYZ.BasisZ;
                double rayLength = MathTool.mmToRevit(10000);
                List<Type> list = SupportCategoryInfo.GetSearchTypes(blockTypeStr, out rayDirection, out rayLength);
                bool bisNormaAdaptive = false;

                RevitLinkInstance linkInstance = null;
                Element refElement = null;
                Face refFace = null;
                XYZ rayOut = null;
                if (!SupportCategoryInfo.CanHeightBeEdit(blockTypeStr))
                {
                    XYZ rayOrigin = new XYZ(dBlockCenterX, dBlockCenterY, level.Elevation + MathTool.mmToRevit(10));
                    refFace = (Face)SearchReferenceByRay(rayOrigin, rayDirection, rayLength, list, false, out rayOut, out linkInstance, out refElement, true);

                }
                else
                {
                    double placeHeight = heightOffset;
                    XYZ searchPoint = new XYZ(dBlockCenterX, dBlockCenterY, level.Elevation + placeHeight);
                    // bisNormaAdaptive receives the link flag, which FindNearestDuctSideFace
                    // always sets false.
                    refFace = FindNearestDuctSideFace(searchPoint, out bisNormaAdaptive, out linkInstance, out refElement);
                    //风管侧面上的投影点
                    if (refFace != null && refElement != null && refElement is Duct)
                    {
                        IntersectionResult intersectionResult = ((refElement as Duct).Location as LocationCurve).Curve.Project(searchPoint);
                        rayOut = refFace.Project(intersectionResult.XYZPoint).XYZPoint;
                    }
                }


                if (refFace == null)
                {
                    errorMsg = "指定范围内无有效参照面，请修改后重新放置设备基础。";
                    return null;
                }


                // The normal is evaluated at the hit point's UV, or at UV (0,0) when projection
                // fails.
                IntersectionResult normalProject = refFace.Project(rayOut);
                XYZ faceNormal = refFace.ComputeNormal(normalProject != null ? normalProject.UVPoint : new UV(0, 0));
                XYZ location = rayOut;
                if (!IsOverlapSameBlock(location, familySymbol))
                {
                    // Converts the absolute hit point to a level-relative location for
                    // CreateFamilyInstanceAtPoint.
                    XYZ preparePt = new XYZ(rayOut.X, rayOut.Y, rayOut.Z - level.Elevation);
                    FamilyInstance familyInstance = CreateFamilyInstanceAtPoint(familySymbol, level, preparePt);

                    LocationPoint point = familyInstance.Location as LocationPoint;
                    // An instance that did not land within 10 mm of the face point is returned as
                    // created, without orientation and without being queued for connection.
                    if (point == null || point.Point.DistanceTo(location) > MathTool.mmToRevit(10))
                    {
                        return familyInstance;
                    }

                    //方向计算
                    if (familyInstance != null)
                    {
                        // Turned upright first; the two rotations below then act on the connector
                        // axes in that upright state.
                        RotateConnectorUpright(familyInstance);

                        Connector firstConnector = GetFirstConnector(familyInstance);
                        if (firstConnector == null)
                        {
                            return familyInstance;
                        }

                        Line ductLine = GetLocationCurve(refElement) as Line;
                        XYZ direction = (ductLine.GetEndPoint(1) - ductLine.GetEndPoint(0)).Normalize();

                        //连接件X轴转向到风管方向
                        double rotLineZ = firstConnector.CoordinateSystem.BasisX.AngleOnPlaneTo(direction, XYZ.BasisZ);
                        Line rotateLine = Line.CreateBound(point.Point, point.Point + XYZ.BasisZ);
                        if (Math.Abs(rotLineZ) > 0.01)
                        {
                            familyInstance.Location.Rotate(rotateLine, rotLineZ);
                        }

                        //连接件Z轴转向到面的反方向
                        XYZ axis = firstConnector.CoordinateSystem.BasisZ;
                        Line line = Line.CreateBound(point.Point, point.Point + direction);
                        // Angle measured about the duct direction, matching the rotation line;
                        // -faceNormal points from the face into the duct.
                        double angleDirection = axis.AngleOnPlaneTo(-faceNormal, direction);
                        if (Math.Abs(angleDirection) > 0.01)
                        {
                            familyInstance.Location.Rotate(line, angleDirection);
                        }

                        if (refElement != null && refElement is Duct)
                        {
                            XYZ location_new = ((familyInstance.Location as LocationPoint).Point);
                            airTerminalInstances.Add(new Tuple<FamilyInstance, XYZ, Duct>(familyInstance, location_new, refElement as Duct));
                        }



                    }

                    return familyInstance;
                }
                errorMsg = "指定位置已存在设备图元";
                return null;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 风口与风管连接
        /// </summary>
        /// <param name="document"></param>
        /// <param name="familyInstance"></param>
        /// <param name="duct"></param>
        private void ConnectAirTerminal(Document document, FamilyInstance familyInstance, Duct duct)
        {
            // Joins the terminal to the duct with MechanicalUtils.ConnectAirTerminalOnDuct when
            // both elements still exist; exceptions are ignored so one failed terminal does not
            // stop the pass.
            try
            {
                if (familyInstance != null && familyInstance.IsValidObject && duct != null && duct.IsValidObject)
                {
                    MechanicalUtils.ConnectAirTerminalOnDuct(document, familyInstance.Id, duct.Id);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 连接件竖向
        /// </summary>
        /// <param name="familyInstance"></param>
        private void RotateConnectorUpright(FamilyInstance familyInstance)
        {
            // Turns the instance so its first connector's Z axis points up. A connector lying
            // along X is rotated about a Y-direction axis through the location, and one along Y
            // about an X-direction axis. A downward one is rotated half a turn about an
            // X-direction axis. Other directions, including already upward or slanted ones, are
            // left as they are. Each angle is measured on the plane normal to the rotation axis,
            // so its sign matches the rotation.
            Connector oConn = GetFirstConnector(familyInstance);
            if (oConn == null)
            {
                return;
            }

            Transform connCoorSys = oConn.CoordinateSystem;
            LocationPoint loationPt = familyInstance.Location as LocationPoint;

            XYZ thePt = loationPt.Point;


            // The sine test accepts both +X and -X, since the sine is near zero at 0 and at π.
            if (Math.Sin(connCoorSys.BasisZ.AngleTo(XYZ.BasisX)) < 0.01)  //连接件方向与X轴平行
            {
                double dRotAng = connCoorSys.BasisZ.AngleOnPlaneTo(XYZ.BasisZ, XYZ.BasisY);
                if (Math.Abs(dRotAng) > 0.01)
                {
                    familyInstance.Location.Rotate(Line.CreateBound(thePt, thePt + XYZ.BasisY), dRotAng);
                }
            }
            else if (Math.Sin(connCoorSys.BasisZ.AngleTo(XYZ.BasisY)) < 0.01)        //连接件方向与Y轴平行
            {
                double dRotAng = connCoorSys.BasisZ.AngleOnPlaneTo(XYZ.BasisZ, XYZ.BasisX);
                if (Math.Abs(dRotAng) > 0.01)
                {
                    familyInstance.Location.Rotate(Line.CreateBound(thePt, thePt + XYZ.BasisX), dRotAng);
                }
            }
            else if (connCoorSys.BasisZ.IsAlmostEqualTo(-XYZ.BasisZ, MathTool.mmToRevit(0.1)))            //垂直向下
            {
                double dRotAng = connCoorSys.BasisZ.AngleOnPlaneTo(XYZ.BasisZ, XYZ.BasisX);
                if (Math.Abs(dRotAng) > 0.01)
                {
                    familyInstance.Location.Rotate(Line.CreateBound(thePt, thePt + XYZ.BasisX), dRotAng);
                }
            }
        }

        /// <summary>
        /// 连接件转向指定方向
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="direction"></param>
        private void RotateConnectorToDirection(FamilyInstance familyInstance, XYZ direction)
        {
            // Rotates about a vertical axis through the location so the first connector's X axis
            // follows direction. It acts only when that connector's Z axis already points up and
            // direction is nearly horizontal, with a Z part of at most 0.1.
            Connector oConn = GetFirstConnector(familyInstance);
            if (oConn == null)
            {
                return;
            }

            Transform connCoorSys = oConn.CoordinateSystem;
            LocationPoint loationPt = familyInstance.Location as LocationPoint;

            XYZ thePt = loationPt.Point;

            if (!connCoorSys.BasisZ.IsAlmostEqualTo(XYZ.BasisZ, MathTool.mmToRevit(0.1)))  //连接件的Z轴不等于世界坐标系的Z轴，则返回
            {
                return;
            }

            if (Math.Abs(direction.DotProduct(XYZ.BasisZ)) > 0.1)  //方向垂直的时候不处理
            {
                return;
            }

            double dRotAng = connCoorSys.BasisX.AngleOnPlaneTo(direction, XYZ.BasisZ);
            if (Math.Abs(dRotAng) > 0.01)
            {
                familyInstance.Location.Rotate(Line.CreateBound(thePt, thePt + XYZ.BasisZ), dRotAng);
            }

        }

        /// <summary>
        /// 竖向风管转向
        /// </summary>
        /// <param name="duct"></param>
        /// <param name="direction"></param>
        private void RotateVerticalDuct(Duct duct, XYZ direction)
        {
            // Rotates a vertical duct about a vertical line through its start so the X axis of the
            // connector there follows direction. Ducts whose end points differ by more than 1 mm
            // in X or Y are left alone, as are nearly vertical directions.
            Curve routeCurve = (duct.Location as LocationCurve).Curve;

            //水平风管不考虑转向
            XYZ pt1 = routeCurve.GetEndPoint(0);
            XYZ pt2 = routeCurve.GetEndPoint(1);

            if (Math.Abs(pt1.X - pt2.X) > MathTool.mmToRevit(1) || Math.Abs(pt1.Y - pt2.Y) > MathTool.mmToRevit(1))
            {
                return;
            }

            Connector oConn = FindConnector(duct, pt1);
            if (oConn == null)
            {
                return;
            }

            Transform connCoorSys = oConn.CoordinateSystem;




            if (Math.Abs(direction.DotProduct(XYZ.BasisZ)) > 0.1)  //方向垂直的时候不处理
            {
                return;
            }

            double dRotAng = connCoorSys.BasisX.AngleOnPlaneTo(direction, XYZ.BasisZ);
            if (Math.Abs(dRotAng) > 0.01)
            {
                duct.Location.Rotate(Line.CreateBound(pt1, pt1 + XYZ.BasisZ), dRotAng);
            }

        }

        /// <summary>
        /// 构件最近点放置方式
        /// </summary>
        /// <param name="blockGeometry"></param>
        /// <param name="level"></param>
        /// <param name="familySymbol"></param>
        /// <param name="blockTypeStr"></param>
        /// <param name="heightOffset"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private FamilyInstance PlaceOnDuctWithBranch(GeometryObject blockGeometry, Level level, FamilySymbol familySymbol, string blockTypeStr, double heightOffset, out string errorMsg)
        {
            // Places an air terminal above or below a duct and joins it with a short branch duct.
            // A vertical ray from the offset height plus 10 mm must hit a face of a Duct. The hit
            // is projected onto the duct's axis, and the instance is created at that XY with the
            // offset as its height. It must have a connector; it is turned upright and rotated
            // toward the block's OBB direction without moving. A branch to the connector is then
            // joined to the main duct, and branch failures still return the instance.
            errorMsg = "";
            try
            {
                //获取几何信息的中心点，考虑到参照物可能会发生转折，因此按照图块插入点获取
                double dBlockCenterX = 0.0;
                double dBlockCenterY = 0.0;
                GetGeometryCenterPtXY(blockGeometry, BlockCenterPtStyle.eBlockOrgin, out dBlockCenterX, out dBlockCenterY);

                XYZ rayDirection = XYZ.BasisZ;
                double rayLength = MathTool.mmToRevit(10000);
                List<Type> list = SupportCategoryInfo.GetSearchTypes(blockTypeStr, out rayDirection, out rayLength);

                XYZ rayOrigin = new XYZ(dBlockCenterX, dBlockCenterY, level.Elevation + heightOffset + MathTool.mmToRevit(10));
                XYZ rayOut = null;
                RevitLinkInstance linkInstance = null;
                Element refElement = null;

                Face refFace = (Face)SearchReferenceByRay(rayOrigin, rayDirection, rayLength, list, false, out rayOut, out linkInstance, out refElement, true);

                if (refFace == null)
                {
                    errorMsg = "指定范围内无有效参照面，请修改后重新放置设备基础。";
                    return null;
                }

                Duct refDuct = refElement as Duct;
                if (refDuct == null)
                {
                    errorMsg = "指定范围内无有效参照面，请修改后重新放置设备基础。";
                    return null;
                }

                if (refFace != null)
                {
                    //获取管线的方向并计算出对应的正交方向点
                    Line routeCurve = GetLocationCurve(refDuct) as Line;
                    if (routeCurve == null)
                    {
                        return null;
                    }
                    // Projects the hit point onto the duct axis, so the terminal sits over the
                    // axis whichever part of the face was hit.
                    IntersectionResult intersectionResult = routeCurve.Project(rayOut);
                    if (intersectionResult == null)
                    {
                        return null;
                    }

                    //计算结果
                    XYZ newPt = intersectionResult.XYZPoint;
                    // Absolute point used for the duplicate check and for the 10 mm landing check
                    // below; newOrigin is its level-relative counterpart.
                    XYZ newOreating = new XYZ(newPt.X, newPt.Y, heightOffset + level.Elevation);
                    if (IsOverlapSameBlock(newOreating, familySymbol))
                    {
                        errorMsg = "指定位置已存在设备图元";
                        return null;
                    }
                    XYZ newOrigin = new XYZ(newPt.X, newPt.Y, heightOffset);
                    //新建设备
                    FamilyInstance familyInstance = CreateFamilyInstanceAtPoint(familySymbol, level, newOrigin);
                    LocationPoint point = familyInstance.Location as LocationPoint;
                    if (point != null)                  //新的点不重合
                    {
                        // Orientation and branch creation run only when the instance landed within
                        // 10 mm of the expected point; otherwise it is returned as created.
                        if (point == null || point.Point.DistanceTo(newOreating) <= MathTool.mmToRevit(10))
                        {
                            if (familyInstance != null)
                            {
                                //设备方位角的环绕
                                XYZ normal = ((routeCurve.GetEndPoint(1) - routeCurve.GetEndPoint(0))).Normalize().CrossProduct(XYZ.BasisZ);
                                normal = new XYZ(normal.X, normal.Y, 0);
                                normal = normal.Normalize();

                                //管道中心点旋转到管道垂直面
                                Connector conn = GetFirstConnector(familyInstance);
                                // Without a connector no branch can be drawn, so the new instance
                                // is deleted and an error is reported.
                                if (conn == null)
                                {
                                    _curDoc.Delete(familyInstance.Id);
                                    errorMsg = "检测到族文件不支持两点打组，请更换族文件";
                                    return null;
                                }

                                RotateConnectorUpright(familyInstance);

                                //通过OBB方法求解方向
                                XYZ originAngle = XYZ.BasisX;
                                // bMoveInsertPt false keeps the instance on the duct axis and only
                                // rotates it; originAngle receives the block direction used to
                                // turn the branch.
                                bool obbResult = AlignFamilyInstanceToBlockByOBB(familyInstance, blockGeometry, false, out originAngle);

                                try
                                {
                                    XYZ startPoint = new XYZ(newPt.X, newPt.Y, rayOrigin.Z);
                                    DuctType ductType = refDuct.DuctType;
                                    string techName = (ductType.get_Parameter(BuiltInParameter.RBS_DUCT_FLOW_CONFIGURATION_PARAM)).AsString();
                                    // Compares the duct type's flow configuration text with this
                                    // literal; a match builds a branch from the ray start height
                                    // straight to the connector and sizes it from the connector.
                                    if (techName.Equals("直径"))
                                    {
                                        // The branch starts directly over or under the axis point
                                        // at the ray start elevation and ends at the terminal's
                                        // connector.
                                        Duct cloneDuct = _curDoc.Create.NewDuct(startPoint, conn, ductType);



                                        if (obbResult)
                                        {
                                            RotateVerticalDuct(cloneDuct, originAngle);
                                        }

                                        //设置风管的方向和设备和宽度尺寸统一
                                        double conWidth = 100;
                                        double conHeight = 100;
                                        if (conn.Shape == ConnectorProfileType.Rectangular)
                                        {
                                            conWidth = conn.Width;
                                            conHeight = conn.Height;
                                        }
                                        else if (conn.Shape == ConnectorProfileType.Round)
                                        {
                                            conWidth = 2 * conn.Radius;
                                            conHeight = 2 * conn.Radius;
                                        }

                                        // The larger connector dimension becomes the duct width
                                        // and the smaller one its height. Example: a 300 by 500
                                        // connector gives width 500 and height 300, and a round
                                        // connector of radius 100 gives 200 for both.
                                        double realMax = Math.Max(conWidth, conHeight);
                                        double realMin = Math.Min(conWidth, conHeight);

                                        //只能通过设置方向调整风管的大小和样式

                                        Parameter dWidth = cloneDuct.get_Parameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM);
                                        if (dWidth != null)
                                        {
                                            dWidth.Set(realMax);
                                        }

                                        Parameter dHeight = cloneDuct.get_Parameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM);
                                        if (dHeight != null)
                                        {
                                            dHeight.Set(realMin);
                                        }

                                        // With a tap junction preference, a takeoff joins the
                                        // branch end nearest the start point to the main duct;
                                        // otherwise AutoConnectProcess joins the two ducts.
                                        if (ductType.RoutingPreferenceManager.PreferredJunctionType == PreferredJunctionType.Tap)
                                        {
                                            //连接主要的风管
                                            Connector ductPointTo = FindConnector(cloneDuct, startPoint);
                                            // Returns at once, so the auto-connect below is used
                                            // only for other junction preferences.
                                            _curDoc.Create.NewTakeoffFitting(ductPointTo, refDuct);
                                            return familyInstance;
                                        }

                                        AutoConnectProcess autoConnect = new AutoConnectProcess(false, 10);
                                        List<Element> listTemp = new List<Element> { cloneDuct, refDuct };
                                        autoConnect.ConnectPipes(_curDoc, listTemp);

                                        return familyInstance;
                                    }



                                    // Other duct types get a branch from the axis point itself to
                                    // the connector, without resizing or turning.
                                    Duct cloneDuct2 = _curDoc.Create.NewDuct(newPt, conn, ductType);

                                    AutoConnectProcess autoConnect2 = new AutoConnectProcess(false, 10);
                                    List<Element> listTemp2 = new List<Element> { cloneDuct2, refDuct };
                                    autoConnect2.ConnectPipes(_curDoc, listTemp2);

                                }
                                catch (Exception)
                                {

                                }


                            }
                            return familyInstance;
                        }
                    }

                    return familyInstance;
                }
                errorMsg = "指定范围内无有效参照面，请修改后重新放置设备基础。";
                return null;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 按照工作平面或面放置族实例
        /// </summary>
        private FamilyInstance PlaceFaceBasedInstance(GeometryObject blockGeometry, Level level, FamilySymbol familySymbol, string blockTypeStr, double heightOffset,
            ref List<Tuple<FamilyInstance, GeometryObject>> alignInstances, ref List<Tuple<FamilyInstance, Element>> sketchPlaneInstances,
            ref List<Tuple<FamilyInstance, XYZ, XYZ, Duct>> ductFaceInstances, out string errorMsg)
        {
            // Places a work-plane-based family on a face. With a fixed height, a ray from 10 mm
            // above the level (1000 mm for a downward ray) searches host and linked models, and
            // the face hit hosts the instance. With an editable height the nearest face around the
            // block point is used, or for the duct-face type the nearest duct side face. The
            // reference direction follows the duct for duct-side blocks, Z × normal on other
            // non-horizontal faces, and BasisX on horizontal ones. Link faces use link references,
            // and family-instance faces use a new sketch plane.
            errorMsg = "";
            try
            {
                BlockCenterPtStyle blockCenterStyle = BlockCenterPtStyle.eBlockOrgin;
                if (blockTypeStr == "添加门窗图块" || blockTypeStr == "添加墙体图块" || blockTypeStr == "添加柱图块")
                {
                    blockCenterStyle = BlockCenterPtStyle.eBoxCenter;
                }

                double dBlockCenterX = 0.0;
                double dBlockCenterY = 0.0;
                GetGeometryCenterPtXY(blockGeometry, blockCenterStyle, out dBlockCenterX, out dBlockCenterY);

                XYZ rayDirection = XYZ.BasisZ;
                double rayLength = MathTool.mmToRevit(10000);
                List<Type> list = SupportCategoryInfo.GetSearchTypes(blockTypeStr, out rayDirection, out rayLength);

                if (!SupportCategoryInfo.CanHeightBeEdit(blockTypeStr))
                {
                    XYZ rayOrigin = new XYZ(dBlockCenterX, dBlockCenterY, level.Elevation + MathTool.mmToRevit(10));
                    if (rayDirection.IsAlmostEqualTo(-XYZ.BasisZ, MathTool.mmToRevit(0.1)))
                    {
                        rayOrigin = new XYZ(dBlockCenterX, dBlockCenterY, level.Elevation + MathTool.mmToRevit(1000));
                    }

                    XYZ rayOut = null;
                    RevitLinkInstance linkInstance = null;
                    Element refElement = null;
                    Face refFace = (Face)SearchReferenceByRay(rayOrigin, rayDirection, rayLength, list, true, out rayOut, out linkInstance, out refElement, true);
                    if (refFace == null)
                    {
                        errorMsg = "指定范围内无有效参照面，请修改后重新放置设备基础。";
                        return null;
                    }

                    if (IsOverlapSameBlock(rayOut, familySymbol))
                    {
                        errorMsg = "指定位置已存在设备图元";
                        return null;
                    }

                    XYZ faceNormal = refFace.ComputeNormal(new UV(0, 0));
                    XYZ refDirection = XYZ.BasisX;
                    if (blockTypeStr.Equals(BlockTypeDuctSide))
                    {
                        //沿风管方向放置
                        Duct refDuct = refElement as Duct;
                        if (refDuct != null)
                        {
                            Line ductLine = GetLocationCurve(refDuct) as Line;
                            if (ductLine != null)
                            {
                                refDirection = (ductLine.GetEndPoint(1) - ductLine.GetEndPoint(0)).Normalize();
                            }
                        }
                    }
                    else if (!faceNormal.IsAlmostEqualTo(XYZ.BasisZ, MathTool.mmToRevit(0.1)) && !faceNormal.IsAlmostEqualTo(-XYZ.BasisZ, MathTool.mmToRevit(0.1)))
                    {
                        // Z cross the normal is horizontal and lies in a vertical face. Example:
                        // normal (1,0,0) gives (0,1,0).
                        refDirection = XYZ.BasisZ.CrossProduct(faceNormal);
                    }

                    FamilyInstance familyInstance = null;
                    if (linkInstance != null)
                    {
                        //链接模型中的面
                        try
                        {
                            // A link face has its normal in link coordinates, so the normal is
                            // transformed before the direction is recomputed; the hit point is
                            // already in host coordinates.
                            faceNormal = linkInstance.GetTransform().OfVector(faceNormal);
                            if (!faceNormal.IsAlmostEqualTo(XYZ.BasisZ, MathTool.mmToRevit(0.1)) && !faceNormal.IsAlmostEqualTo(-XYZ.BasisZ, MathTool.mmToRevit(0.1)))
                            {
                                refDirection = XYZ.BasisZ.CrossProduct(faceNormal);
                            }
                            // A face reference from a linked element is converted to a link
                            // reference before the host model can place on it.
                            Reference linkReference = refFace.Reference.CreateLinkReference(linkInstance);
                            familyInstance = _curDoc.Create.NewFamilyInstance(linkReference, rayOut, refDirection, familySymbol);
                        }
                        catch (Exception)
                        {
                            errorMsg = MsgLinkReferenceFailed;
                            return null;
                        }
                    }
                    else
                    {
                        familyInstance = _curDoc.Create.NewFamilyInstance(refFace.Reference, rayOut, refDirection, familySymbol);
                    }

                    // Face-based creation takes no level, so the schedule level is set afterwards.
                    SetInstanceLevel(familyInstance, level);
                    // Only air terminals with a connector placed on a Duct face are queued for
                    // turning by the face normal.
                    if (GetFirstConnector(familyInstance) != null && familyInstance.Symbol.Family.FamilyCategory.Name.Equals(CategoryAirTerminal) && refElement != null && refElement is Duct)
                    {
                        ductFaceInstances.Add(new Tuple<FamilyInstance, XYZ, XYZ, Duct>(familyInstance, rayOut, faceNormal, refElement as Duct));
                    }

                    if (blockTypeStr == "添加门窗图块" || blockTypeStr == "添加墙体图块" || blockTypeStr == "添加柱图块")
                    {
                        if (faceNormal.IsAlmostEqualTo(XYZ.BasisZ, MathTool.mmToRevit(0.1)) || faceNormal.IsAlmostEqualTo(-XYZ.BasisZ, MathTool.mmToRevit(0.1)))
                        {
                            if (familyInstance != null)
                            {
                                alignInstances.Add(new Tuple<FamilyInstance, GeometryObject>(familyInstance, blockGeometry));
                            }
                        }
                    }
                    return familyInstance;
                }

                bool bIsLink = false;
                RevitLinkInstance nearLinkInstance = null;
                Element nearElement = null;
                double placeHeight = heightOffset;
                XYZ searchPoint = new XYZ(dBlockCenterX, dBlockCenterY, level.Elevation + placeHeight);
                Face nearFace = null;
                // Every block type except duct-face searches faces of the given types, including
                // linked models; the duct-face type searches host ducts only.
                if (!blockTypeStr.Equals(BlockTypeDuctFace))
                {
                    nearFace = FindNearestFace(searchPoint, list, out bIsLink, out nearLinkInstance, out nearElement);
                }
                else
                {
                    nearFace = FindNearestDuctSideFace(searchPoint, out bIsLink, out nearLinkInstance, out nearElement);
                    if (nearFace != null && nearElement != null && nearElement is Duct)
                    {
                        IntersectionResult curveProject = ((nearElement as Duct).Location as LocationCurve).Curve.Project(searchPoint);
                        // The point is carried to the duct axis and then back onto the face, so it
                        // sits on the face opposite its axis point.
                        searchPoint = nearFace.Project(curveProject.XYZPoint).XYZPoint;
                    }
                }

                if (nearFace == null)
                {
                    errorMsg = "指定范围内无有效参照面，请修改后重新放置设备基础。";
                    return null;
                }

                if (!bIsLink)
                {
                    //当前模型中的面
                    IntersectionResult projectResult = nearFace.Project(searchPoint);
                    if (projectResult == null)
                    {
                        errorMsg = MsgProjectFailed;
                        return null;
                    }

                    XYZ placePoint = projectResult.XYZPoint;
                    XYZ faceNormal = nearFace.ComputeNormal(new UV(0, 0));
                    XYZ refDirection = XYZ.BasisX;
                    if (!faceNormal.IsAlmostEqualTo(XYZ.BasisZ, MathTool.mmToRevit(0.1)) && !faceNormal.IsAlmostEqualTo(-XYZ.BasisZ, MathTool.mmToRevit(0.1)))
                    {
                        refDirection = XYZ.BasisZ.CrossProduct(faceNormal);
                    }

                    if (IsOverlapSameBlock(placePoint, familySymbol))
                    {
                        errorMsg = "指定位置已存在设备图元";
                        return null;
                    }

                    FamilyInstance familyInstance = null;
                    // Faces of family instances are placed on a sketch plane through the face
                    // instead of on the face reference.
                    if (!(nearElement is FamilyInstance))
                    {
                        familyInstance = _curDoc.Create.NewFamilyInstance(nearFace.Reference, placePoint, refDirection, familySymbol);
                    }
                    else
                    {
                        //族实例的面通过草图平面放置
                        Plane facePlane = _curDoc.Application.Create.NewPlane(nearFace.ComputeNormal(new UV(0, 0)), nearFace.Evaluate(new UV(0, 0)));
                        // The sketch plane passes through the face point at UV (0,0) with the
                        // normal taken there; the pair is recorded in sketchPlaneInstances.
                        SketchPlane sketchPlane = SketchPlane.Create(_curDoc, facePlane);
                        familyInstance = _curDoc.Create.NewFamilyInstance(placePoint, familySymbol, refDirection, sketchPlane, StructuralType.NonStructural);
                        sketchPlaneInstances.Add(new Tuple<FamilyInstance, Element>(familyInstance, sketchPlane));
                    }

                    SetInstanceLevel(familyInstance, level);
                    if (GetFirstConnector(familyInstance) != null && familyInstance.Symbol.Family.FamilyCategory.Name.Equals(CategoryAirTerminal) && nearElement != null && nearElement is Duct)
                    {
                        ductFaceInstances.Add(new Tuple<FamilyInstance, XYZ, XYZ, Duct>(familyInstance, placePoint, faceNormal, nearElement as Duct));
                    }
                    return familyInstance;
                }

                if (nearLinkInstance != null && nearElement != null)
                {
                    //链接模型中的面
                    Transform linkTransform = nearLinkInstance.GetTransform();
                    // Projection runs in link coordinates, and the point and normal are mapped
                    // back to host coordinates.
                    IntersectionResult projectResult = nearFace.Project(linkTransform.Inverse.OfPoint(searchPoint));
                    if (projectResult == null)
                    {
                        errorMsg = MsgProjectFailed;
                        return null;
                    }

                    XYZ placePoint = linkTransform.OfPoint(projectResult.XYZPoint);
                    XYZ faceNormal = linkTransform.OfVector(nearFace.ComputeNormal(new UV(0, 0)));
                    XYZ refDirection = XYZ.BasisX;
                    if (!faceNormal.IsAlmostEqualTo(XYZ.BasisZ, MathTool.mmToRevit(0.1)) && !faceNormal.IsAlmostEqualTo(-XYZ.BasisZ, MathTool.mmToRevit(0.1)))
                    {
                        refDirection = XYZ.BasisZ.CrossProduct(faceNormal);
                    }

                    if (IsOverlapSameBlock(placePoint, familySymbol))
                    {
                        errorMsg = "指定位置已存在设备图元";
                        return null;
                    }

                    Reference linkReference = nearFace.Reference.CreateLinkReference(nearLinkInstance);
                    try
                    {
                        FamilyInstance familyInstance = _curDoc.Create.NewFamilyInstance(linkReference, placePoint, refDirection, familySymbol);
                        SetInstanceLevel(familyInstance, level);
                        return familyInstance;
                    }
                    catch (Exception)
                    {
                        errorMsg = MsgLinkReferenceFailed;
                        return null;
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// 设置族实例的标高
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="level"></param>
        private void SetInstanceLevel(FamilyInstance familyInstance, Level level)
        {
            // Writes the instance's schedule level parameter; a missing parameter or a failure is
            // ignored.
            if (familyInstance == null || level == null)
            {
                return;
            }

            try
            {
                Parameter levelParameter = familyInstance.get_Parameter(BuiltInParameter.INSTANCE_SCHEDULE_ONLY_LEVEL_PARAM);
                if (levelParameter != null)
                {
                    levelParameter.Set(level.Id);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 风管面上的设备转向到面的方向
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="faceNormal">面的法线</param>
        /// <param name="duct"></param>
        private void RotateInstanceByFaceNormal(FamilyInstance familyInstance, XYZ faceNormal, Duct duct)
        {
            // Uses the vector from the first connector to the location point as the instance's
            // facing. If that is already parallel to the face normal in either sense, nothing
            // changes. On a side face the instance is rotated about a vertical axis through its
            // location toward the normal. On a top or bottom face it is rotated about the
            // horizontal axis across the duct by the negative of the angle from that facing to
            // world Z.
            if (familyInstance == null || duct == null)
            {
                return;
            }

            LocationPoint locationPoint = familyInstance.Location as LocationPoint;
            if (locationPoint == null)
            {
                return;
            }

            Connector firstConnector = GetFirstConnector(familyInstance);
            if (firstConnector == null)
            {
                return;
            }

            //连接件已经与面的法线平行
            XYZ connDirection = (locationPoint.Point - firstConnector.Origin).Normalize();
            // Unit vectors are compared by their distance, with a 0.1 mm tolerance expressed in
            // internal units.
            if (connDirection.DistanceTo(faceNormal) < MathTool.mmToRevit(0.1) || connDirection.DistanceTo(-faceNormal) < MathTool.mmToRevit(0.1))
            {
                return;
            }

            Line ductLine = GetLocationCurve(duct) as Line;
            if (ductLine == null)
            {
                return;
            }

            XYZ ductDirection = (ductLine.GetEndPoint(1) - ductLine.GetEndPoint(0)).Normalize();
            if (faceNormal.DistanceTo(XYZ.BasisZ) >= MathTool.mmToRevit(0.1) && faceNormal.DistanceTo(-XYZ.BasisZ) >= MathTool.mmToRevit(0.1))
            {
                //侧面：绕Z轴旋转
                double rotAngle = connDirection.AngleOnPlaneTo(faceNormal, XYZ.BasisZ);
                Line rotAxis = Line.CreateBound(locationPoint.Point, locationPoint.Point + XYZ.BasisZ);
                familyInstance.Location.Rotate(rotAxis, rotAngle);
                return;
            }

            //水平面：绕风管的垂直方向旋转
            XYZ crossDirection = ductDirection.CrossProduct(XYZ.BasisZ);
            double crossAngle = connDirection.AngleOnPlaneTo(XYZ.BasisZ, crossDirection);
            Line crossAxis = Line.CreateBound(locationPoint.Point, locationPoint.Point + crossDirection);
            familyInstance.Location.Rotate(crossAxis, -crossAngle);
        }

        /// <summary>
        /// 管线上的设备与管线连接
        /// </summary>
        /// <param name="mepCurveInstances"></param>
        private void ConnectInstancesOnMepCurves(List<Tuple<FamilyInstance, MEPCurve>> mepCurveInstances)
        {
            // Groups the queued instances by the curve they sit on. One transaction matches
            // connector sizes between each curve's start and its instances; a second splits each
            // curve and connects the pieces through the instances. A transaction group wraps both.
            // Groups whose curve and instance categories do not fit are skipped. If an exception
            // escapes either transaction, what was done before it is still committed. The match
            // type comes from the first queued instance and its curve and applies to every group.
            TransactionGroup transGroup = new TransactionGroup(_curDoc);
            transGroup.Start(TransNameConnectGroup);

            //按照管线分组
            List<Tuple<MEPCurve, List<FamilyInstance>>> curveGroups = new List<Tuple<MEPCurve, List<FamilyInstance>>>();
            List<int> usedIndexes = new List<int>();
            // Groups by curve element id, scanning from the end. Example: entries A on c1, B on c2
            // and C on c1 give the groups c1 with C and A, then c2 with B.
            for (int i = mepCurveInstances.Count - 1; i >= 0; i--)
            {
                if (usedIndexes.FindIndex(index => index == i) != -1)
                {
                    continue;
                }

                usedIndexes.Add(i);
                List<FamilyInstance> groupInstances = new List<FamilyInstance> { mepCurveInstances[i].Item1 };
                for (int j = mepCurveInstances.Count - 1; j >= 0; j--)
                {
                    if (usedIndexes.FindIndex(index => index == j) == -1 && mepCurveInstances[i].Item2.Id.Equals(mepCurveInstances[j].Item2.Id))
                    {
                        usedIndexes.Add(j);
                        groupInstances.Add(mepCurveInstances[j].Item1);
                    }
                }
                curveGroups.Add(new Tuple<MEPCurve, List<FamilyInstance>>(mepCurveInstances[i].Item2, groupInstances));
            }

            int matchType = GetInstanceMatchType(mepCurveInstances[0].Item2, mepCurveInstances[0].Item1);

            //匹配连接件尺寸
            using (Transaction sizeTrans = new Transaction(_curDoc))
            {
                try
                {
                    // Sizing runs only if the transaction actually started.
                    if (sizeTrans.Start(TransNameConnect) == TransactionStatus.Started)
                    {
                        foreach (Tuple<MEPCurve, List<FamilyInstance>> curveGroup in curveGroups)
                        {
                            if (curveGroup.Item1 == null)
                            {
                                continue;
                            }

                            LocationCurve locationCurve = curveGroup.Item1.Location as LocationCurve;
                            if (locationCurve == null)
                            {
                                continue;
                            }

                            Line curveLine = locationCurve.Curve as Line;
                            if (curveLine == null)
                            {
                                continue;
                            }

                            // The connector at each curve's start point is the one matched against
                            // the group's instances.
                            Connector startConnector = FindConnector(curveGroup.Item1, curveLine.GetEndPoint(0));
                            if (startConnector == null)
                            {
                                continue;
                            }

                            Element firstInstance = curveGroup.Item2[0];
                            // Pipes are skipped unless the instance category is cable tray or
                            // conduit, and ducts unless it is duct; an instance without a category
                            // never causes a skip.
                            bool bUnsupported = (curveGroup.Item1 is Pipe && firstInstance.Category != null && !firstInstance.Category.Name.Equals(CategoryCableTray) && !firstInstance.Category.Name.Equals(CategoryConduit))
                                || (curveGroup.Item1 is Duct && firstInstance.Category != null && !firstInstance.Category.Name.Equals(CategoryDuct));
                            if (bUnsupported)
                            {
                                continue;
                            }

                            foreach (FamilyInstance groupInstance in curveGroup.Item2)
                            {
                                bool bMatch = true;
                                // Matches sizes between the curve's start connector and each
                                // instance in turn, stopping the group at the first whose shapes
                                // differ.
                                MatchConnectorSize(groupInstance, matchType, startConnector, out bMatch);
                                if (!bMatch)
                                {
                                    break;
                                }
                            }
                        }
                        sizeTrans.Commit();
                    }
                }
                catch (Exception)
                {
                    if (sizeTrans.GetStatus() == TransactionStatus.Started)
                    {
                        sizeTrans.Commit();
                    }
                }
            }

            //打断管线并连接
            using (Transaction splitTrans = new Transaction(_curDoc))
            {
                try
                {
                    if (splitTrans.Start(TransNameConnect) == TransactionStatus.Started)
                    {
                        foreach (Tuple<MEPCurve, List<FamilyInstance>> curveGroup in curveGroups)
                        {
                            try
                            {
                                Element firstInstance = curveGroup.Item2[0];
                                bool bUnsupported = (curveGroup.Item1 is Pipe && firstInstance.Category != null && !firstInstance.Category.Name.Equals(CategoryCableTray) && !firstInstance.Category.Name.Equals(CategoryConduit))
                                    || (curveGroup.Item1 is Duct && firstInstance.Category != null && !firstInstance.Category.Name.Equals(CategoryDuct));
                                if (!bUnsupported)
                                {
                                    SplitMepCurveByInstances(curveGroup.Item1, curveGroup.Item2, matchType);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        splitTrans.Commit();
                    }
                }
                catch (Exception)
                {
                    if (splitTrans.GetStatus() == TransactionStatus.Started)
                    {
                        splitTrans.Commit();
                    }
                }
            }

            transGroup.Commit();
        }

        /// <summary>
        /// 获取构件上离指定点最近的连接件
        /// </summary>
        /// <param name="element"></param>
        /// <param name="point"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        private Connector FindConnector(Element element, XYZ point, double tolerance = 1)
        {
            // Pipes look for a connector within tolerance of the point; every other element takes
            // the nearest connector, so the tolerance applies to pipes only.
            if (!(element is Pipe))
            {
                return MEPCurveCommon.FindConnector_Nearest(element, point);
            }
            return MEPCurveCommon.FindConnector(element, point, tolerance);
        }

        /// <summary>
        /// 获取构件的定位线
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private Curve GetLocationCurve(Element element)
        {
            LocationCurve locationCurve = element.Location as LocationCurve;
            if (locationCurve == null)
            {
                return null;
            }
            return locationCurve.Curve;
        }

        /// <summary>
        /// 获取族实例的第一个连接件
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <returns></returns>
        private Connector GetFirstConnector(FamilyInstance familyInstance)
        {
            // Returns the first connector in the connector set's iteration order; null for
            // instances without an MEP model or on any error.
            try
            {
                if (familyInstance == null || familyInstance.MEPModel == null)
                {
                    return null;
                }

                ConnectorSetIterator cit = familyInstance.MEPModel.ConnectorManager.Connectors.ForwardIterator();
                while (cit.MoveNext())
                {
                    Connector connector = cit.Current as Connector;
                    if (connector != null)
                    {
                        return connector;
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 打断管线并与管线上的设备连接
        /// </summary>
        /// <param name="mepCurve"></param>
        /// <param name="instances"></param>
        /// <param name="matchType">族的匹配方式</param>
        private void SplitMepCurveByInstances(MEPCurve mepCurve, List<FamilyInstance> instances, int matchType)
        {
            // Match type 1 connects only the first and last instances, by distance from the start,
            // to the curve's existing end connectors. Match type 3 replaces the curve with copied
            // segments between consecutive instance points. Each joint is trimmed by half the
            // instance's connector span, both segments are joined through the instance, the
            // original end connections move to the new outer segments, and the original curve is
            // deleted. Other types do nothing.
            if (matchType == 2)
            {
                return;
            }

            if (mepCurve == null)
            {
                return;
            }

            LocationCurve locationCurve = mepCurve.Location as LocationCurve;
            if (locationCurve == null)
            {
                return;
            }

            Line routeLine = locationCurve.Curve as Line;
            if (routeLine == null)
            {
                return;
            }

            //按照到起点的距离排序
            List<Tuple<double, FamilyInstance>> sortedInstances = new List<Tuple<double, FamilyInstance>>();
            XYZ startPt = routeLine.GetEndPoint(0);
            foreach (FamilyInstance instance in instances)
            {
                XYZ instancePt = (instance.Location as LocationPoint).Point;
                // Distance from the start point orders the instances along the line.
                sortedInstances.Add(new Tuple<double, FamilyInstance>(startPt.DistanceTo(instancePt), instance));
            }

            if (sortedInstances.Count > 1)
            {
                sortedInstances.Sort((first, second) => first.Item1.CompareTo(second.Item1));
            }

            MEPCurve prevCurve = null;
            MEPCurve curCurve = null;
            Connector startConnector = FindConnector(mepCurve, routeLine.GetEndPoint(0));
            Connector endConnector = FindConnector(mepCurve, routeLine.GetEndPoint(1));
            if (matchType == 1)
            {
                // ConnectInstanceToConnector checks a 10 mm distance, so an end instance far from
                // the curve end stays unconnected.
                ConnectInstanceToConnector(sortedInstances[0].Item2, startConnector);
                ConnectInstanceToConnector(sortedInstances[sortedInstances.Count - 1].Item2, endConnector);
                return;
            }

            if (matchType != 3)
            {
                return;
            }

            bool bMatch = true;
            // The first instance's shapes must match the start connector before any splitting
            // begins.
            MatchConnectorSize(sortedInstances[0].Item2, matchType, startConnector, out bMatch);
            if (!bMatch)
            {
                return;
            }

            // The extra last iteration creates the segment from the last instance to the curve's
            // end point.
            for (int index = 0; index < sortedInstances.Count + 1; index++)
            {
                XYZ splitPt = null;
                if (index != sortedInstances.Count)
                {
                    XYZ instancePt = (sortedInstances[index].Item2.Location as LocationPoint).Point;
                    splitPt = routeLine.Project(instancePt).XYZPoint;
                }
                else
                {
                    splitPt = routeLine.GetEndPoint(1);
                }

                // Skips a split point within 1 mm of the current start, so no zero-length segment
                // is copied.
                if (splitPt.DistanceTo(startPt) < MathTool.mmToRevit(1))
                {
                    continue;
                }

                // Copies the original curve onto the span from the current start to the split
                // point.
                MEPCurve newCurve = MEPCurveCommon.CopyMEPCurveMoveToLoction(_curDoc, mepCurve, startPt, splitPt, false);
                // prevCurve becomes the previous segment; on the first segment both names refer to
                // the new copy.
                prevCurve = curCurve == null ? newCurve : curCurve;
                curCurve = newCurve;
                if (newCurve == null)
                {
                    continue;
                }

                //起点的原有连接
                if (index == 0 && startConnector.IsConnected)
                {
                    // Whatever was attached to the original start is moved onto the first new
                    // segment.
                    Connector refConnector = MEPCurveCommon.FindRefConnector(startConnector, false);
                    Connector newConnector = FindConnector(newCurve, startConnector.Origin);
                    if (refConnector != null)
                    {
                        refConnector.DisconnectFrom(startConnector);
                        refConnector.ConnectTo(newConnector);
                    }
                }

                //两段管线之间的设备
                if (index > 0 && index <= sortedInstances.Count)
                {
                    // Example: a 10 ft line with instances at 3 ft and 7 ft and a 1 ft connector
                    // span gives segments 0–3, 3–7 and 7–10, trimmed by 0.5 ft at each joint to
                    // 0–2.5, 3.5–6.5 and 7.5–10.
                    Connector prevConnector = FindConnector(prevCurve, startPt);
                    Connector curConnector = FindConnector(curCurve, startPt);
                    Connector fittingConnector1 = null;
                    Connector fittingConnector2 = null;
                    // Orients the instance between the two segments and returns its two
                    // connectors; without both, no further segments are made.
                    MEPCurveCommon.RotateFitting(prevCurve, sortedInstances[index - 1].Item2, out fittingConnector1, out fittingConnector2);
                    if (fittingConnector1 == null || fittingConnector2 == null)
                    {
                        break;
                    }

                    // Connector span of the instance, split evenly between the two segments at the
                    // joint.
                    double fittingLength = fittingConnector1.Origin.DistanceTo(fittingConnector2.Origin);
                    XYZ routeDirection = routeLine.Direction.Normalize();
                    XYZ prevStart = (prevCurve.Location as LocationCurve).Curve.GetEndPoint(0);
                    XYZ prevEnd = (prevCurve.Location as LocationCurve).Curve.GetEndPoint(1);
                    XYZ curStart = (curCurve.Location as LocationCurve).Curve.GetEndPoint(0);
                    XYZ curEnd = (curCurve.Location as LocationCurve).Curve.GetEndPoint(1);
                    // Pulls the previous segment's end back and pushes the current segment's start
                    // forward by half the span each.
                    MEPCurveCommon.SetMEPCurveLoction(prevCurve, prevStart, prevEnd - fittingLength / 2 * routeDirection);
                    MEPCurveCommon.SetMEPCurveLoction(curCurve, curStart + fittingLength / 2 * routeDirection, curEnd);

                    //设备移动到管线中心
                    if (fittingConnector1.Origin.DistanceTo(prevEnd - fittingLength / 2 * routeDirection) > 0.001)
                    {
                        LocationPoint fittingLocation = sortedInstances[index - 1].Item2.Location as LocationPoint;
                        XYZ fittingPt = fittingLocation.Point;
                        fittingLocation.Point = routeLine.Project(fittingPt).XYZPoint;
                        fittingPt = fittingLocation.Point;
                        XYZ offset = (fittingConnector2.Origin + fittingConnector1.Origin) / 2 - fittingPt;
                        fittingLocation.Point = fittingPt + offset;
                    }

                    // Joins the two segment ends to the instance's two connectors.
                    MEPCurveCommon.CreatConnection(_curDoc, prevConnector, curConnector, fittingConnector1, fittingConnector2);
                }

                //终点的原有连接
                if (index == sortedInstances.Count && endConnector.IsConnected)
                {
                    // Whatever was attached to the original end is moved onto the last new
                    // segment.
                    Connector refConnector = MEPCurveCommon.FindRefConnector(endConnector, false);
                    Connector newConnector = MEPCurveCommon.FindConnector(newCurve, endConnector.Origin, 1);
                    if (refConnector != null)
                    {
                        refConnector.DisconnectFrom(endConnector);
                        refConnector.ConnectTo(newConnector);
                    }
                }

                // The next segment starts where this one ended.
                startPt = splitPt;
            }

            // The copies replace the original curve, which is removed last.
            _curDoc.Delete(mepCurve.Id);
        }

        /// <summary>
        /// 设备与管线端部的连接件连接
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="connector"></param>
        private void ConnectInstanceToConnector(FamilyInstance familyInstance, Connector connector)
        {
            // Joins the instance's first connector to a free curve-end connector lying within 10
            // mm of the instance location. Shapes must agree unless the instance connector's shape
            // is Invalid. Equal sizes connect directly, and different sizes go through a union
            // fitting. Failures are ignored.
            double dTolerance = MathTool.mmToRevit(10);
            if (familyInstance == null || connector == null || connector.IsConnected)
            {
                return;
            }

            LocationPoint locationPoint = familyInstance.Location as LocationPoint;
            if (locationPoint == null)
            {
                return;
            }

            XYZ instancePt = locationPoint.Point;
            if (instancePt == null || connector.Origin.DistanceTo(instancePt) > dTolerance)
            {
                return;
            }

            ConnectorSetIterator cit = familyInstance.MEPModel.ConnectorManager.Connectors.ForwardIterator();
            if (!cit.MoveNext())
            {
                return;
            }

            Connector instanceConnector = cit.Current as Connector;
            if (instanceConnector.Shape != ConnectorProfileType.Invalid && instanceConnector.Shape != connector.Shape)
            {
                return;
            }

            try
            {
                if (!MEPCurveCommon.IsSameSizeConnects(connector, instanceConnector))
                {
                    _curDoc.Create.NewUnionFitting(connector, instanceConnector);
                }
                else
                {
                    connector.ConnectTo(instanceConnector);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 沿视图方向查找管线
        /// </summary>
        /// <param name="rayOrigin">射线起点</param>
        /// <param name="rayDirection">射线方向</param>
        /// <param name="rayLength">射线长度</param>
        /// <param name="ptResult">与管线的交点</param>
        /// <returns>找到的管线</returns>
        private object FindMepCurveAlongView(XYZ rayOrigin, XYZ rayDirection, double rayLength, out XYZ ptResult)
        {
            // Collects MEP curves whose boxes meet a box around the ray widened by _rayExpand in X
            // and Y, and returns the first whose cross-section contains the ray origin. The origin
            // and each curve are projected onto the plane spanned by the curve direction and the
            // view's up direction, or its right direction when the curve runs along up. A hit
            // needs a projected distance below half the diameter, or half the width when there is
            // no diameter. The hit point lies where the view-direction line meets that plane.
            XYZ viewDirection = _curDoc.ActiveView.ViewDirection;
            XYZ upDirection = _curDoc.ActiveView.UpDirection;
            XYZ rayEnd = rayOrigin + rayDirection * rayLength;
            Outline searchOutline = null;
            // The branch decides which end of the ray supplies the lower outline corner and which
            // the upper one.
            if (!(rayEnd - rayOrigin).Normalize().IsAlmostEqualTo(viewDirection, 0.01))
            {
                XYZ outlineMin = new XYZ(rayEnd.X - _rayExpand, rayEnd.Y - _rayExpand, rayEnd.Z);
                XYZ outlineMax = new XYZ(rayOrigin.X + _rayExpand, rayOrigin.Y + _rayExpand, rayOrigin.Z);
                searchOutline = new Outline(outlineMin, outlineMax);
            }
            else
            {
                XYZ outlineMin = new XYZ(rayOrigin.X - _rayExpand, rayOrigin.Y - _rayExpand, rayOrigin.Z);
                XYZ outlineMax = new XYZ(rayEnd.X + _rayExpand, rayEnd.Y + _rayExpand, rayEnd.Z);
                searchOutline = new Outline(outlineMin, outlineMax);
            }

            FilteredElementCollector collector = new FilteredElementCollector(_curDoc);
            collector.WherePasses(new BoundingBoxIntersectsFilter(searchOutline)).OfClass(typeof(MEPCurve));
            List<Element> mepCurves = collector.ToElements().ToList();
            // Long line along the view direction through the origin, used to find the hit point on
            // the section plane.
            Line viewLine = Line.CreateBound(rayOrigin - viewDirection * 100000, rayOrigin + viewDirection * 100000);
            foreach (Element element in mepCurves)
            {
                MEPCurve mepCurve = (MEPCurve)element;
                double? mepDiameter = null;
                double? mepWidth = null;
                double? mepHeight = null;
                MEPCurveCommon.GetMepSize(mepCurve, out mepDiameter, out mepWidth, out mepHeight);

                //投影到管线的截面上
                Line curveLine = (mepCurve.Location as LocationCurve).Curve as Line;
                XYZ sectionAxis = MEPCurveCommon.IsParallel(curveLine.Direction, upDirection) ? _curDoc.ActiveView.RightDirection : upDirection;
                Plane sectionPlane = new Plane(curveLine.Direction, sectionAxis, curveLine.GetEndPoint(0));
                XYZ projectPt = PlaneExtension.Project(sectionPlane, rayOrigin);
                curveLine = Line.CreateBound(PlaneExtension.Project(sectionPlane, curveLine.GetEndPoint(0)), PlaneExtension.Project(sectionPlane, curveLine.GetEndPoint(1)));
                double distance = curveLine.Distance(projectPt);

                // Example: a 400 mm wide duct gives 200 mm, so a projected distance of 150 mm
                // counts as a hit and 250 mm does not.
                double? halfSize = mepDiameter.HasValue ? mepDiameter / 2 : mepWidth / 2;
                if (halfSize.HasValue && distance < halfSize.Value)
                {
                    ptResult = PlaneExtension.Intersect(sectionPlane, viewLine);
                    return mepCurve;
                }
            }

            ptResult = null;
            return null;
        }
        #endregion


        /// <summary>
        /// 放置前的检查是否重复
        /// </summary>
        /// <param name="position"></param>
        /// <param name="familySymbol"></param>
        /// <returns></returns>
        protected bool IsOverlapSameBlock(XYZ position, FamilySymbol familySymbol)
        {
            // Looks for an instance of the same type whose location point lies near the position.
            // Candidates come from a 10 mm cube centred on the position. Each candidate's own 10
            // mm cube around its location is then tested against it with a further 5 mm tolerance.
            // Instances without a location point raise an exception inside the loop and are
            // skipped.
            XYZ min = new XYZ(position.X - MathTool.mmToRevit(5), position.Y - MathTool.mmToRevit(5), position.Z - MathTool.mmToRevit(5));
            XYZ max = new XYZ(position.X + MathTool.mmToRevit(5), position.Y + MathTool.mmToRevit(5), position.Z + MathTool.mmToRevit(5));

            Outline outline = new Outline(min, max);
            BoundingBoxIntersectsFilter bBoxFilter = new BoundingBoxIntersectsFilter(outline);

            FilteredElementCollector collector = new FilteredElementCollector(_curDoc);
            collector.OfClass(typeof(FamilyInstance));
            collector.WherePasses(bBoxFilter);
            foreach (FamilyInstance fInstance in collector)
            {
                try
                {
                    // Only instances of the same type count; other types at the same spot do not
                    // block placement.
                    if (fInstance.Symbol.Id == familySymbol.Id)                //ID一致的时候
                    {

                        XYZ familyPoint = (fInstance.Location as LocationPoint).Point;
                        if (outline.Intersects(new Outline(new XYZ(familyPoint.X - MathTool.mmToRevit(5),
                            familyPoint.Y - MathTool.mmToRevit(5), familyPoint.Z - MathTool.mmToRevit(5)),
                            new XYZ(familyPoint.X + MathTool.mmToRevit(5), familyPoint.Y + MathTool.mmToRevit(5), familyPoint.Z + MathTool.mmToRevit(5))), MathTool.mmToRevit(5)))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            return false;
        }
        #region 族信息获取

        /// <summary>
        /// 获取放置信息 
        /// </summary>
        /// <param name="familySymbol"></param>
        /// <returns></returns>
        public static FamilyPlaceInfo GetSelectFamilySymbolPlaceInfo(FamilySymbol familySymbol)
        {
            // Reads the family's placement type and its hosting behaviour. A null symbol returns
            // FamilyPlaceInfo as constructed. Any exception marks the placement type Invalid,
            // which PlaceFamilyInstance turns into MsgInvalidPlacement.
            FamilyPlaceInfo familyPlaceInfo = new FamilyPlaceInfo();
            if (familySymbol == null)
            {
                return familyPlaceInfo;
            }
            try
            {
                //获取族的放置类型
                Family family = familySymbol.Family;
                familyPlaceInfo._placeType = family.FamilyPlacementType;
                //获取族的主体类型
                Parameter parameter = family.get_Parameter(BuiltInParameter.FAMILY_HOSTING_BEHAVIOR);
                // Stored both as the raw integer and as its display text; PlaceOnHost tests the
                // integer and puts the text in its message.
                familyPlaceInfo._iHostType = parameter.AsInteger();
                familyPlaceInfo._strHost = parameter.AsValueString();
                return familyPlaceInfo;
            }
            catch (Exception)
            {
                familyPlaceInfo._placeType = FamilyPlacementType.Invalid;
                return familyPlaceInfo;
            }
        }
        #endregion


        /// <summary>
        /// 获取三维视图 需要注意该视图只能获取一个
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        public static View3D GetDocumentView3D(Document document)
        {
            // Returns the first non-template 3D view in collector order, or null when there is
            // none.
            IList<Element> elements = new FilteredElementCollector(document).OfClass(typeof(View3D)).ToElements();
            if (elements.Count < 1)
            {
                return null;
            }

            foreach (Element element in elements)
            {
                View3D view = element as View3D;
                if (view != null && !view.IsTemplate)
                {
                    return view;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取可见指定构件的三维视图
        /// </summary>
        /// <param name="document"></param>
        /// <param name="allElements"></param>
        /// <returns></returns>
        public static View3D GetView3DShowingElements(Document document, List<Element> allElements)
        {
            // Returns the first non-template 3D view in which the category of at least one listed
            // element is visible; visibility is checked per category, not per element.
            if (allElements.Count < 1)
            {
                return null;
            }

            IList<Element> elements = new FilteredElementCollector(document).OfClass(typeof(View3D)).ToElements();
            if (elements.Count < 1)
            {
                return null;
            }

            foreach (Element element in elements)
            {
                View3D view = element as View3D;
                if (view == null || view.IsTemplate)
                {
                    continue;
                }

                foreach (Element checkElement in allElements)
                {
                    if (view.GetVisibility(checkElement.Category))
                    {
                        return view;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取图元中心点信息
        /// </summary>
        /// <param name="geometry"></param>
        /// <param name="eStyle">图元方向定位方式</param>
        protected void GetGeometryCenterPtXY(GeometryObject geometry, BlockCenterPtStyle eStyle, out double dX, out double dY)
        {
            // Returns a model-space XY point for a circle or a block; any other object yields
            // (0,0). Blocks start from the centre of their mapped AABB, which box-centre mode
            // keeps, as does insertion-point mode for a rotated block. For an axis-aligned block
            // in insertion-point mode, the insertion point is preferred. Failing that, the mean of
            // its line end points is used, each only when it lies close to or inside the box.
            dX = 0;
            dY = 0;
            //图元圆的信息
            if (geometry is Arc)
            {
                Arc arch = geometry as Arc;
                // Circles collected from the import's symbol geometry are mapped through
                // _dwgTransform into model coordinates here.
                XYZ archCenter = _dwgTransform.OfPoint(arch.Center);
                dX = archCenter.X;
                dY = archCenter.Y;
                return;
            }


            if (geometry is GeometryInstance)
            {
                //包围盒信息
                GeometryInstance geometryInstance = geometry as GeometryInstance;


                BoundingBoxXYZ instanceBox = geometryInstance.GetInstanceGeometry(_dwgTransform).GetBoundingBox();
                dX = (instanceBox.Min.X + instanceBox.Max.X) / 2;
                dY = (instanceBox.Min.Y + instanceBox.Max.Y) / 2;

                //插入点模式
                if (eStyle == BlockCenterPtStyle.eBlockOrgin)                                  //GetBoundingBox中心点 不能很好的反映主体部分 用自身的坐标系来计算
                {

                    // Insertion-point mode applies only when every block axis is within 0.1 of the
                    // matching world axis; rotated or mirrored blocks keep the box centre.
                    if (geometryInstance.Transform.BasisX.IsAlmostEqualTo(XYZ.BasisX, 0.1) &&
                        geometryInstance.Transform.BasisY.IsAlmostEqualTo(XYZ.BasisY, 0.1) &&
                        geometryInstance.Transform.BasisZ.IsAlmostEqualTo(XYZ.BasisZ, 0.1))            //自身的坐标系
                    {
                        double selectBlockResult = MathTool.mmToRevit(500);
                        XYZ insertPoint = geometryInstance.Transform.Origin;//插入点
                        double dTempX = MathTool.mmToRevit(0.001);
                        // An insertion point with X or Y within 0.001 mm of zero is treated as
                        // absent, and the shape centre is tried instead.
                        if (Math.Abs(insertPoint.X) > dTempX && Math.Abs(insertPoint.Y) > dTempX)
                        {
                            insertPoint = _dwgTransform.OfPoint(insertPoint);
                            // Each coordinate of the mapped insertion point is used only if within
                            // 500 mm of the box centre. Example: box centre X of 10.0 ft and
                            // insertion X of 10.5 ft differ by about 152 mm, so 10.5 ft is used.
                            dX = Math.Abs(insertPoint.X - dX) > selectBlockResult ? dX : insertPoint.X;
                            dY = Math.Abs(insertPoint.Y - dY) > selectBlockResult ? dY : insertPoint.Y;
                            return;
                        }

                        BoundingBoxXYZ boundingBoxXYZ = geometryInstance.GetInstanceGeometry(_dwgTransform).GetBoundingBox();//包围盒
                        double dTempX1 = 0;
                        double dTempY1 = 0;
                        // The mean of the line end points is used only when strictly inside the
                        // box; otherwise the box centre remains.
                        if (GetBlockShapeCenterPtXY(geometryInstance, _dwgTransform, out dTempX1, out dTempY1))
                        {
                            if (dTempX1 > boundingBoxXYZ.Min.X &&
                                dTempX1 < boundingBoxXYZ.Max.X &&
                                dTempY1 > boundingBoxXYZ.Min.Y &&
                                dTempY1 < boundingBoxXYZ.Max.Y)
                            {
                                dX = dTempX1;
                                dY = dTempY1;
                                return;
                            }
                        }

                        dX = (boundingBoxXYZ.Min.X + boundingBoxXYZ.Max.X) / 2;
                        dY = (boundingBoxXYZ.Min.Y + boundingBoxXYZ.Max.Y) / 2;
                    }
                }

            }
        }

        /// <summary>
        /// 获取块中线段的所有端点
        /// </summary>
        /// <param name="blockInstance"></param>
        /// <returns></returns>
        protected List<XYZ> GetBlockPoints(GeometryInstance blockInstance)
        {
            // Collects end points of lines and vertices of polylines from the block's symbol
            // geometry placed by the block's own transform, that is, in DWG coordinates before the
            // DWG transform. Corners shared by two lines are counted twice. Arcs, solids and
            // nested blocks add nothing.
            List<XYZ> blockPoints = new List<XYZ>();
            IEnumerator<GeometryObject> enumerator = blockInstance.GetSymbolGeometry(blockInstance.Transform).GetEnumerator();
            while (enumerator.MoveNext())
            {
                GeometryObject current = enumerator.Current;
                if (current is Line)
                {
                    Line line = current as Line;
                    blockPoints.Add(line.GetEndPoint(0));
                    blockPoints.Add(line.GetEndPoint(1));
                }
                else if (current is PolyLine)
                {
                    blockPoints.AddRange((current as PolyLine).GetCoordinates());
                }
            }
            return blockPoints;
        }

        /// <summary>
        /// 获取块中图形点的平均中心
        /// </summary>
        /// <param name="blockInstance"></param>
        /// <param name="dwgTransform"></param>
        /// <returns></returns>
        protected bool GetBlockShapeCenterPtXY(GeometryInstance blockInstance, Transform dwgTransform, out double dX, out double dY)
        {

            // Averages the XY of GetBlockPoints and maps the mean through dwgTransform. Returns
            // false, leaving (0,0), when there are fewer than two points or the mean lies within
            // 0.001 mm of the DWG origin. Example: a square of four lines between (0,0) and (2,2)
            // averages to (1,1).
            List<XYZ> geoCoords = GetBlockPoints(blockInstance);

            dX = 0.0;
            dY = 0.0;

            if (geoCoords.Count > 1)
            {
                foreach (XYZ pt in geoCoords)
                {
                    dX = dX + pt.X;
                    dY = dY + pt.Y;
                }

                dX = dX / geoCoords.Count;
                dY = dY / geoCoords.Count;
            }

            //判断点是否在原点
            double dTemp = MathTool.mmToRevit(0.001);
            if (Math.Abs(dX) > dTemp || Math.Abs(dY) > dTemp)
            {
                XYZ point = new XYZ(dX, dY, 0);
                point = dwgTransform.OfPoint(point);
                dX = point.X;
                dY = point.Y;
                return true;
            }

            return false;
        }

        #region 参照面搜索
        /// <summary>
        /// 获取链接模型和当前模型相交的平面，起始于 rayOrigin 沿着射线对应的方向搜索
        /// </summary>
        /// <param name="rayOrigin">射线起始点</param>
        /// <param name="rayDirection">射线方向</param>
        /// <param name="rayLength">射线长度</param>
        /// <param name="searchTypes">搜索类型，如墙体 屋顶 风管等</param>
        /// <param name="bSearchLink">是否搜索链接模型</param>
        /// <param name="ptResult">模型与射线的交点</param>
        /// <param name="linkInstanceResult">构件对应的链接模型，如果为空则为当前模型</param>
        /// <param name="elementResult">相交的构件</param>
        /// <param name="bSearchFace">返回面或者构件</param>
        /// <returns></returns>
        private object SearchReferenceByRay(XYZ rayOrigin, XYZ rayDirection, double rayLength, List<Type> searchTypes, bool bSearchLink, out XYZ ptResult,
            out RevitLinkInstance linkInstanceResult, out Element elementResult, bool bSearchFace = true)
        {

            // Finds what a ray segment meets, first in the host model and then, when bSearchLink
            // is set, in each loaded link. Candidates are elements of the search types, or all
            // elements when none are given, whose boxes meet a box around the ray widened by
            // _rayExpand in X and Y. Face mode returns the face nearest the origin along the ray,
            // with its element, link and hit point. Element mode returns the MEP curve whose axis
            // passes closest to the origin. Faces of linked elements stay in link coordinates.
            linkInstanceResult = null;
            elementResult = null;
            ptResult = null;

            XYZ rayEnd = rayOrigin + rayDirection * rayLength;
            Outline searchOutline = null;
            XYZ outlineMin = null;
            XYZ outlineMax = null;

            //识别上下两个方向
            if (rayOrigin.Z >= rayEnd.Z)
            {
                // An Outline takes its smaller corner first, so the corners are chosen by whether
                // the ray runs down or up.
                outlineMin = new XYZ(rayEnd.X - _rayExpand, rayEnd.Y - _rayExpand, rayEnd.Z);
                outlineMax = new XYZ(rayOrigin.X + _rayExpand, rayOrigin.Y + _rayExpand, rayOrigin.Z);

                searchOutline = new Outline(outlineMin, outlineMax);

            }
            else
            {
                outlineMin = new XYZ(rayOrigin.X - _rayExpand, rayOrigin.Y - _rayExpand, rayOrigin.Z);
                outlineMax = new XYZ(rayEnd.X + _rayExpand, rayEnd.Y + _rayExpand, rayEnd.Z);

                searchOutline = new Outline(outlineMin, outlineMax);
            }


            Face FaceResult = null;




            BoundingBoxIntersectsFilter bBoxFilter = new BoundingBoxIntersectsFilter(searchOutline);



            List<Tuple<Face, Element>> faceElement = new List<Tuple<Face, Element>>();       //相交的构件面类型
            List<Element> elementAllRelate = new List<Element>();     //相交的构件                   

            Element elementAll = null;              //容器

            if (searchTypes == null || searchTypes.Count < 1)
            {
                FilteredElementCollector collector = new FilteredElementCollector(_curDoc);
                collector.WherePasses(bBoxFilter);

                CollectElementFaces(collector, ref faceElement, ref elementAllRelate);
            }
            else
            {
                foreach (Type iType in searchTypes)
                {
                    FilteredElementCollector collector = new FilteredElementCollector(_curDoc);
                    collector.OfClass(iType);
                    collector.WherePasses(bBoxFilter);

                    CollectElementFaces(collector, ref faceElement, ref elementAllRelate);
                }

            }

            Line line = Line.CreateBound(rayOrigin, rayEnd);
            if (!bSearchFace)
            {
                //寻找满足点的相交构件
                GetInterPlaneByElement(rayOrigin, elementAllRelate, null, ref elementAll, ref ptResult);//构件可能为空
            }
            else
            {
                //构件可能为空
                GetInterPlaneByFace(rayOrigin, line, faceElement, null, ref FaceResult, ref ptResult, ref linkInstanceResult, ref elementResult);
            }



            if (bSearchLink)
            {
                //搜索链接模型 
                foreach (Tuple<RevitLinkInstance, Document> iLinkDocuments in _LinkDocs)
                {
                    RevitLinkInstance linkInstance = iLinkDocuments.Item1;

                    Transform linkTransform = linkInstance.GetTransform();
                    // The host-space box corners are mapped into the link's coordinates for the
                    // link's filter.
                    XYZ linkMin = linkTransform.Inverse.OfPoint(outlineMin);
                    XYZ linkMax = linkTransform.Inverse.OfPoint(outlineMax);

                    BoundingBoxIntersectsFilter BoxFilter = new BoundingBoxIntersectsFilter(new Outline(linkMin, linkMax));


                    List<Tuple<Face, Element>> faceElement_loop = new List<Tuple<Face, Element>>();       //相交的构件面类型
                    List<Element> elementRelate_loop = new List<Element>();     //相交的构件   

                    if (searchTypes == null || searchTypes.Count < 1)
                    {
                        FilteredElementCollector collector = new FilteredElementCollector(iLinkDocuments.Item2); //收集相交的图元
                        collector.WherePasses(BoxFilter);

                        CollectElementFaces(collector, ref faceElement_loop, ref elementRelate_loop);

                    }
                    else
                    {
                        foreach (Type iType in searchTypes)
                        {
                            FilteredElementCollector collector = new FilteredElementCollector(iLinkDocuments.Item2);
                            collector.OfClass(iType);                            //添加过滤类型
                            collector.WherePasses(BoxFilter);

                            CollectElementFaces(collector, ref faceElement_loop, ref elementRelate_loop);
                        }

                    }



                    if (!bSearchFace)
                    {
                        //寻找满足点的相交构件
                        GetInterPlaneByElement(rayOrigin, elementRelate_loop, linkInstance, ref elementAll, ref ptResult);//构件可能为空
                    }
                    else
                    {
                        //构件可能为空
                        GetInterPlaneByFace(rayOrigin, line, faceElement_loop, linkInstance, ref FaceResult, ref ptResult, ref linkInstanceResult, ref elementResult);
                    }

                }

            }



            if (bSearchFace)
            {
                return FaceResult;
            }
            else
            {
                return elementAll;
            }
        }


        /// <summary>
        /// 收集构件及其面
        /// </summary>
        /// <param name="collector">图元集合</param>
        /// <param name="faceElement">面和图元</param>
        /// <param name="elementRelate">图元集合</param>
        private void CollectElementFaces(FilteredElementCollector collector, ref List<Tuple<Face, Element>> faceElement, ref List<Element> elementRelate)
        {
            // Appends each element to elementRelate and each of its faces, paired with the
            // element, to faceElement; entries already in the lists are kept.
            foreach (Element element in collector)
            {
                elementRelate.Add(element);

                List<Face> listFace = GetFacesFromElement(element);

                foreach (Face iFace in listFace)
                {
                    faceElement.Add(new Tuple<Face, Element>(iFace, element));
                }

            }
        }

        /// <summary>
        /// 链接面类型比较
        /// </summary>
        /// <param name="ptRay">射线起点</param>
        /// <param name="rayLine">射线</param>
        /// <param name="listFace">面和构件</param>
        /// <param name="linkInstance">链接的实例信息</param>
        /// <param name="faceResult">返回的面</param>
        /// <param name="ptResult">返回的交点</param>
        /// <param name="linkInstanceResult">返回的链接实例</param>
        /// <param name="elementResult">返回的构件</param>
        private void GetInterPlaneByFace(XYZ ptRay, Line rayLine, List<Tuple<Face, Element>> listFace, RevitLinkInstance linkInstance, ref Face faceResult, ref XYZ ptResult, ref RevitLinkInstance linkInstanceResult, ref Element elementResult)
        {
            // Moves the ray into the link's coordinates, intersects it with each face and keeps
            // the hit nearest the origin. Calling it first for the host and then for each link
            // yields the nearest hit across all of them; distances agree because link transforms
            // preserve length. Only a new winner is mapped back to host coordinates.
            IntersectionResultArray intersectionResultArray = null;
            //比较前需要进行坐标系变换
            Transform linkTransform = Transform.Identity;
            if (linkInstance != null)
            {
                linkTransform = linkInstance.GetTransform();
            }


            // Ray origin and line in link coordinates; for the host model the transform is
            // Identity.
            XYZ linkRayOrigin = linkTransform.Inverse.OfPoint(ptRay);
            Line linkRayLine = ((rayLine.CreateTransformed(linkTransform.Inverse)) as Line);



            //选最近的平面
            double minDistance = (faceResult != null && ptResult != null) ? ptRay.DistanceTo(ptResult) : 1000000;                    //与射线最近的交点
            bool bFound = false;
            // The starting distance comes from any hit already held, so a later document only
            // replaces it with a nearer one.
            foreach (Tuple<Face, Element> faceElement in listFace)
            {
                SetComparisonResult setComparisonResult = faceElement.Item1.Intersect(linkRayLine, out intersectionResultArray);
                if (setComparisonResult != SetComparisonResult.Overlap || intersectionResultArray == null || intersectionResultArray.Size <= 0)
                {
                    continue;
                }
                // Only the first intersection point of each face is considered.
                XYZ hitPoint = intersectionResultArray.get_Item(0).XYZPoint;
                double distance = linkRayOrigin.DistanceTo(hitPoint);
                if (distance < minDistance)
                {
                    ptResult = hitPoint;
                    linkInstanceResult = linkInstance;
                    elementResult = faceElement.Item2;
                    minDistance = distance;
                    faceResult = faceElement.Item1;
                    bFound = true;
                }
            }

            if (bFound && ptResult != null)
            {
                ptResult = linkTransform.OfPoint(ptResult);
            }
        }


        /// <summary>
        /// 链接图元类型比较
        /// </summary>
        /// <param name="ptRay"></param>
        /// <param name="listElement"></param>
        /// <param name="linkInstance"></param>
        /// <param name="elementResult"></param>
        /// <param name="ptResult"></param>
        private void GetInterPlaneByElement(XYZ ptRay, List<Element> listElement, RevitLinkInstance linkInstance, ref Element elementResult, ref XYZ ptResult)
        {
            // Considers only MEP curves: projects the ray origin onto each location curve, keeps
            // the closest projection and maps it back to host coordinates. Other elements are
            // ignored, and the distance starts fresh at each call.
            Transform linkTransform = Transform.Identity;
            if (linkInstance != null)
            {
                linkTransform = linkInstance.GetTransform();
            }


            //选最近的构件
            XYZ ptRay2 = linkTransform.Inverse.OfPoint(ptRay);
            double minDistance = 1000000;                    //与射线最近的交点
            bool bFound = false;

            foreach (Element element1 in listElement)
            {

                MEPCurve elementResult1 = element1 as MEPCurve;

                if (elementResult1 != null && elementResult1.Location != null && (elementResult1.Location as LocationCurve) != null)
                {
                    Curve curv1 = (elementResult1.Location as LocationCurve).Curve;
                    if (curv1 == null)
                    {
                        continue;
                    }

                    IntersectionResult intersectionResult1 = curv1.Project(ptRay2);

                    XYZ interPt1 = null;   //点在管线上的投影
                    if (intersectionResult1 != null)
                    {
                        interPt1 = intersectionResult1.XYZPoint;



                        if (interPt1 == null)
                        {
                            continue;
                        }


                        double dDistance1 = ptRay2.DistanceTo(interPt1);
                        if (dDistance1 < minDistance)
                        {
                            ptResult = interPt1;
                            elementResult = element1;
                            minDistance = dDistance1;
                            bFound = true;
                        }
                    }

                }
            }


            if (bFound && ptResult != null)
            {
                ptResult = linkTransform.OfPoint(ptResult);
            }
        }

        /// <summary>
        /// 查找离指定点最近的风管侧面
        /// </summary>
        /// <param name="point"></param>
        /// <param name="bIsLink">是否为链接模型中的面</param>
        /// <param name="linkInstance"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        private Face FindNearestDuctSideFace(XYZ point, out bool bIsLink, out RevitLinkInstance linkInstance, out Element element)
        {
            // Searches host-model duct faces near the point and keeps the side face with the
            // shortest projection distance. Faces whose normal at UV (0,0) has a Z part above 0.1
            // (tops and bottoms) are skipped, as are faces whose normal runs along the duct axis.
            // bIsLink is always false.
            bIsLink = false;
            linkInstance = null;
            element = null;
            List<Tuple<Face, Element>> faceElements = null;
            List<Tuple<RevitLinkInstance, Face, Element>> linkFaceElements = null;
            List<Type> searchTypes = new List<Type> { typeof(Duct) };
            CollectFacesNearPoint(point, searchTypes, false, out faceElements, out linkFaceElements);

            double minDistance = 1000000;
            Face nearestFace = null;
            foreach (Tuple<Face, Element> faceElement in faceElements)
            {
                XYZ faceNormal = faceElement.Item1.ComputeNormal(new UV(0, 0));
                if (Math.Abs(faceNormal.DotProduct(XYZ.BasisZ)) > 0.1)  //水平面不考虑
                {
                    continue;
                }

                Duct duct = faceElement.Item2 as Duct;
                if (duct == null)
                {
                    continue;
                }

                LocationCurve ductCurve = duct.Location as LocationCurve;
                if (ductCurve == null)
                {
                    continue;
                }

                // The sine of the angle to the duct axis is near zero for end faces, whose normal
                // runs along the duct.
                if (Math.Abs(Math.Sin(faceNormal.AngleTo(ductCurve.Curve.GetEndPoint(1) - ductCurve.Curve.GetEndPoint(0)))) < 0.01)  //端面不考虑
                {
                    continue;
                }

                IntersectionResult projectResult = faceElement.Item1.Project(point);
                if (projectResult != null && projectResult.Distance < minDistance)
                {
                    bIsLink = false;
                    linkInstance = null;
                    element = faceElement.Item2;
                    minDistance = projectResult.Distance;
                    nearestFace = faceElement.Item1;
                }
            }
            return nearestFace;
        }

        /// <summary>
        /// 收集指定点附近构件的面
        /// </summary>
        /// <param name="point"></param>
        /// <param name="searchTypes">搜索类型</param>
        /// <param name="bSearchLink">是否搜索链接模型</param>
        /// <param name="faceElements">当前模型的面</param>
        /// <param name="linkFaceElements">链接模型的面</param>
        private void CollectFacesNearPoint(XYZ point, List<Type> searchTypes, bool bSearchLink, out List<Tuple<Face, Element>> faceElements, out List<Tuple<RevitLinkInstance, Face, Element>> linkFaceElements)
        {
            // Collects faces from elements whose boxes meet a cube of half-size _searchRange (800
            // mm, so 1600 mm across) around the point. In typed searches, family instances are
            // kept only when they are architectural or structural columns. Link faces are gathered
            // into the second list only when bSearchLink is set, using the cube mapped into each
            // link; the column filter is not applied there.
            XYZ outlineMin = new XYZ(point.X - _searchRange, point.Y - _searchRange, point.Z - _searchRange);
            XYZ outlineMax = new XYZ(point.X + _searchRange, point.Y + _searchRange, point.Z + _searchRange);
            BoundingBoxIntersectsFilter bBoxFilter = new BoundingBoxIntersectsFilter(new Outline(outlineMin, outlineMax));
            faceElements = new List<Tuple<Face, Element>>();
            linkFaceElements = new List<Tuple<RevitLinkInstance, Face, Element>>();

            if (searchTypes == null || searchTypes.Count < 1)
            {
                FilteredElementCollector collector = new FilteredElementCollector(_curDoc);
                collector.WherePasses(bBoxFilter);
                foreach (Element element in collector)
                {
                    foreach (Face face in GetFacesFromElement(element))
                    {
                        faceElements.Add(new Tuple<Face, Element>(face, element));
                    }
                }
            }
            else
            {
                foreach (Type searchType in searchTypes)
                {
                    FilteredElementCollector collector = new FilteredElementCollector(_curDoc);
                    collector.OfClass(searchType);
                    collector.WherePasses(bBoxFilter);
                    foreach (Element element in collector)
                    {
                        //族实例只考虑柱
                        if (element is FamilyInstance)
                        {
                            // The category id is cast to BuiltInCategory to compare with the two
                            // column categories.
                            BuiltInCategory category = (BuiltInCategory)(element as FamilyInstance).Symbol.Category.Id.IntegerValue;
                            if (category != BuiltInCategory.OST_Columns && category != BuiltInCategory.OST_StructuralColumns)
                            {
                                continue;
                            }
                        }

                        foreach (Face face in GetFacesFromElement(element))
                        {
                            faceElements.Add(new Tuple<Face, Element>(face, element));
                        }
                    }
                }
            }

            if (bSearchLink)
            {
                foreach (Tuple<RevitLinkInstance, Document> linkDoc in _LinkDocs)
                {
                    RevitLinkInstance linkInstance = linkDoc.Item1;
                    Transform linkTransform = linkInstance.GetTransform();
                    XYZ linkMin = linkTransform.Inverse.OfPoint(outlineMin);
                    XYZ linkMax = linkTransform.Inverse.OfPoint(outlineMax);
                    BoundingBoxIntersectsFilter linkFilter = new BoundingBoxIntersectsFilter(new Outline(linkMin, linkMax));
                    if (searchTypes == null || searchTypes.Count < 1)
                    {
                        FilteredElementCollector collector = new FilteredElementCollector(linkDoc.Item2);
                        collector.WherePasses(linkFilter);
                        foreach (Element element in collector)
                        {
                            foreach (Face face in GetFacesFromElement(element))
                            {
                                linkFaceElements.Add(new Tuple<RevitLinkInstance, Face, Element>(linkInstance, face, element));
                            }
                        }
                        continue;
                    }

                    foreach (Type searchType in searchTypes)
                    {
                        FilteredElementCollector collector = new FilteredElementCollector(linkDoc.Item2);
                        collector.OfClass(searchType);
                        collector.WherePasses(linkFilter);
                        foreach (Element element in collector)
                        {
                            foreach (Face face in GetFacesFromElement(element))
                            {
                                linkFaceElements.Add(new Tuple<RevitLinkInstance, Face, Element>(linkInstance, face, element));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 查找离指定点最近的面，包括链接模型
        /// </summary>
        /// <param name="point"></param>
        /// <param name="searchTypes">搜索类型</param>
        /// <param name="bIsLink">是否为链接模型中的面</param>
        /// <param name="linkInstance"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        private Face FindNearestFace(XYZ point, List<Type> searchTypes, out bool bIsLink, out RevitLinkInstance linkInstance, out Element element)
        {
            // Returns the face with the shortest projection distance from the point, searching
            // host elements in the 1600 mm cube and then every loaded link. In the host, linked
            // CAD imports are passed over, and typed searches keep family instances only when they
            // are columns. For links the point is mapped into link coordinates first. bIsLink,
            // linkInstance and element report where the winner came from.
            bIsLink = false;
            linkInstance = null;
            element = null;
            XYZ outlineMin = new XYZ(point.X - _searchRange, point.Y - _searchRange, point.Z - _searchRange);
            XYZ outlineMax = new XYZ(point.X + _searchRange, point.Y + _searchRange, point.Z + _searchRange);
            BoundingBoxIntersectsFilter bBoxFilter = new BoundingBoxIntersectsFilter(new Outline(outlineMin, outlineMax));
            double minDistance = 1000000;
            Face nearestFace = null;

            //当前模型
            List<Tuple<Face, Element>> faceElements = new List<Tuple<Face, Element>>();
            if (searchTypes == null || searchTypes.Count < 1)
            {
                FilteredElementCollector collector = new FilteredElementCollector(_curDoc);
                collector.WherePasses(bBoxFilter);
                foreach (Element curElement in collector)
                {
                    foreach (Face face in GetFacesFromElement(curElement))
                    {
                        faceElements.Add(new Tuple<Face, Element>(face, curElement));
                    }
                }
            }
            else
            {
                foreach (Type searchType in searchTypes)
                {
                    FilteredElementCollector collector = new FilteredElementCollector(_curDoc);
                    collector.OfClass(searchType);
                    collector.WherePasses(bBoxFilter);
                    foreach (Element curElement in collector)
                    {
                        //族实例只考虑柱
                        if (curElement is FamilyInstance)
                        {
                            BuiltInCategory category = (BuiltInCategory)(curElement as FamilyInstance).Symbol.Category.Id.IntegerValue;
                            if (category != BuiltInCategory.OST_Columns && category != BuiltInCategory.OST_StructuralColumns)
                            {
                                continue;
                            }
                        }

                        foreach (Face face in GetFacesFromElement(curElement))
                        {
                            faceElements.Add(new Tuple<Face, Element>(face, curElement));
                        }
                    }
                }
            }

            foreach (Tuple<Face, Element> faceElement in faceElements)
            {
                IntersectionResult projectResult = faceElement.Item1.Project(point);
                if (projectResult != null && projectResult.Distance < minDistance)
                {
                    //链接的CAD不考虑
                    ImportInstance importInstance = faceElement.Item2 as ImportInstance;
                    // Faces of linked CAD imports are passed over; imported CAD that is not linked
                    // still counts.
                    if (importInstance == null || !importInstance.IsLinked)
                    {
                        bIsLink = false;
                        linkInstance = null;
                        element = faceElement.Item2;
                        minDistance = projectResult.Distance;
                        nearestFace = faceElement.Item1;
                    }
                }
            }

            //链接模型
            foreach (Tuple<RevitLinkInstance, Document> linkDoc in _LinkDocs)
            {
                RevitLinkInstance curLinkInstance = linkDoc.Item1;
                Transform linkTransform = curLinkInstance.GetTransform();
                XYZ linkMin = linkTransform.Inverse.OfPoint(outlineMin);
                XYZ linkMax = linkTransform.Inverse.OfPoint(outlineMax);
                BoundingBoxIntersectsFilter linkFilter = new BoundingBoxIntersectsFilter(new Outline(linkMin, linkMax));
                List<Tuple<Face, Element>> linkFaceElements = new List<Tuple<Face, Element>>();
                if (searchTypes == null || searchTypes.Count < 1)
                {
                    FilteredElementCollector collector = new FilteredElementCollector(linkDoc.Item2);
                    collector.WherePasses(linkFilter);
                    foreach (Element linkElement in collector)
                    {
                        foreach (Face face in GetFacesFromElement(linkElement))
                        {
                            linkFaceElements.Add(new Tuple<Face, Element>(face, linkElement));
                        }
                    }
                }
                else
                {
                    foreach (Type searchType in searchTypes)
                    {
                        FilteredElementCollector collector = new FilteredElementCollector(linkDoc.Item2);
                        collector.OfClass(searchType);
                        collector.WherePasses(linkFilter);
                        foreach (Element linkElement in collector)
                        {
                            foreach (Face face in GetFacesFromElement(linkElement))
                            {
                                linkFaceElements.Add(new Tuple<Face, Element>(face, linkElement));
                            }
                        }
                    }
                }

                // Point in link coordinates; projection distances are the same in either space, so
                // host and link results compare directly.
                XYZ linkPoint = linkTransform.Inverse.OfPoint(point);
                foreach (Tuple<Face, Element> faceElement in linkFaceElements)
                {
                    IntersectionResult projectResult = faceElement.Item1.Project(linkPoint);
                    if (projectResult != null && projectResult.Distance < minDistance)
                    {
                        bIsLink = true;
                        linkInstance = curLinkInstance;
                        element = faceElement.Item2;
                        minDistance = projectResult.Distance;
                        nearestFace = faceElement.Item1;
                    }
                }
            }
            return nearestFace;
        }

        /// <summary>
        /// 查找离指定点最近的主体构件
        /// </summary>
        /// <param name="point"></param>
        /// <param name="searchTypes">搜索类型</param>
        /// <param name="nearestFace">最近的面</param>
        /// <param name="projectPoint">点在最近面上的投影</param>
        /// <returns></returns>
        private Element FindNearestHostElement(XYZ point, List<Type> searchTypes, out Face nearestFace, out XYZ projectPoint)
        {
            // Among elements of the first search type whose boxes meet the cube around the point,
            // returns the one with the nearest face, along with that face and the point's
            // projection on it.
            projectPoint = point;
            nearestFace = null;
            XYZ outlineMin = new XYZ(point.X - _searchRange, point.Y - _searchRange, point.Z - _searchRange);
            XYZ outlineMax = new XYZ(point.X + _searchRange, point.Y + _searchRange, point.Z + _searchRange);
            Outline searchOutline = new Outline(outlineMin, outlineMax);
            double minDistance = 1000000;
            Element nearestElement = null;
            BoundingBoxIntersectsFilter bBoxFilter = new BoundingBoxIntersectsFilter(searchOutline);
            FilteredElementCollector collector = new FilteredElementCollector(_curDoc);
            // Only the first type in the list is searched.
            collector.OfClass(searchTypes[0]);
            collector.WherePasses(bBoxFilter);
            foreach (Element element in collector)
            {
                Face elementFace = null;
                XYZ elementPoint = null;
                double distance = GetNearestFaceDistance(element, point, out elementFace, out elementPoint);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    nearestElement = element;
                    nearestFace = elementFace;
                    projectPoint = elementPoint;
                }
            }
            return nearestElement;
        }

        /// <summary>
        /// 通过射线查找最近的参照
        /// </summary>
        /// <param name="rayOrigin">射线起点</param>
        /// <param name="rayDirection">射线方向</param>
        /// <param name="searchTypes">搜索类型</param>
        /// <param name="view3D">三维视图</param>
        /// <param name="findTarget">查找目标</param>
        /// <param name="bSearchLink">是否搜索链接模型</param>
        /// <returns></returns>
        private ReferenceWithContext FindNearestReference(XYZ rayOrigin, XYZ rayDirection, List<Type> searchTypes, View3D view3D, FindReferenceTarget findTarget, bool bSearchLink)
        {
            // Shoots a ReferenceIntersector ray in the 3D view, optionally into links, and returns
            // the nearest valid hit or null.
            if (searchTypes == null || view3D == null || searchTypes.Count < 1)
            {
                return null;
            }

            // Only the first search type filters the intersector.
            ReferenceIntersector referenceIntersector = new ReferenceIntersector(new ElementClassFilter(searchTypes[0]), findTarget, view3D)
            {
                FindReferencesInRevitLinks = bSearchLink
            };
            ReferenceWithContext referenceWithContext = referenceIntersector.FindNearest(rayOrigin, rayDirection);
            if (referenceWithContext != null && referenceWithContext.IsValidObject)
            {
                return referenceWithContext;
            }
            return null;
        }

        /// <summary>
        /// 构件的面获取
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private List<Face> GetFacesFromElement(Element element)
        {
            // Reads the element's geometry with references computed, which face-based placement
            // needs, and gathers all faces. For walls, faces whose normal at the UV-box centre is
            // vertical are removed, leaving side and end faces. Returns null if any step throws.
            try
            {
                List<Face> listFace = new List<Face>();
                Options options = new Options();
                options.ComputeReferences = true;
                GeometryElement geometryElement = element.get_Geometry(options);




                GetFacesFromGeometryElement(geometryElement, ref listFace);
                //去除墙水平面的计算
                if (element is Wall)
                {
                    // Iterates backwards so removing an entry does not shift the faces still to be
                    // checked.
                    for (int i = listFace.Count - 1; i >= 0; i--)
                    {
                        BoundingBoxUV faceBox = listFace[i].GetBoundingBox();
                        UV point_UV = (faceBox.Max + faceBox.Min) / 2;
                        XYZ point_Normal = listFace[i].ComputeNormal(point_UV);
                        point_Normal = point_Normal.Normalize();

                        if (point_Normal.IsAlmostEqualTo(XYZ.BasisZ, MathTool.mmToRevit(0.1)) ||
                            point_Normal.IsAlmostEqualTo(-XYZ.BasisZ, MathTool.mmToRevit(0.1)))
                        {
                            listFace.RemoveAt(i);
                        }
                    }
                }



                return listFace;
            }
            catch (Exception)
            {


                return null;
            }

        }

        /// <summary>
        /// 搜索构件拆分的面
        /// </summary>
        /// <param name="geometryElement"></param>
        /// <param name="faces"></param>
        /// <returns></returns>
        private bool GetFacesFromGeometryElement(GeometryElement geometryElement, ref List<Face> faces)
        {
            // Recurses into instance geometry, adds every face of each solid and any loose faces;
            // returns false only when there is no geometry to read.
            if (null == geometryElement)
            {
                return false;
            }
            IEnumerator<GeometryObject> enumerator = geometryElement.GetEnumerator();
            if (enumerator == null)
            {
                return false;
            }
            enumerator.Reset();

            while (enumerator.MoveNext())
            {
                GeometryObject current = enumerator.Current;
                if (current is GeometryInstance)
                {
                    GetFacesFromGeometryElement((current as GeometryInstance).GetInstanceGeometry(), ref faces);
                }
                else if (current is Solid)
                {
                    FaceArray solidFaces = (current as Solid).Faces;
                    if (solidFaces != null)
                    {
                        foreach (Face face in solidFaces)
                        {
                            if (face == null)
                            {
                                continue;
                            }
                            faces.Add(face);
                        }
                    }
                }
                else if (current is Face)
                {
                    faces.Add(current as Face);
                }


            }
            return true;
        }

        #endregion

        #region"  OBB定向算法"

        /// <summary>
        /// 获取块中所有图形的点
        /// </summary>
        /// <param name="geometryInstance">块</param>
        /// <param name="transform">坐标转换，以工程坐标为准</param>
        /// <returns></returns>
        private List<point2> GetAllPointPro(GeometryInstance geometryInstance, Transform transform)
        {
            // Flattens the block's geometry, placed with the given transform, to XY points. Curves
            // are tessellated, polylines give their vertices, solids give their tessellated edges
            // and meshes their vertices. Nested instances are handled recursively with the same
            // transform.
            List<point2> points = new List<point2>();

            if (geometryInstance == null)
            {
                return points;
            }

            GeometryElement symbolGeometry = geometryInstance.GetInstanceGeometry(transform);
            if (symbolGeometry != null)
            {
                IEnumerator<GeometryObject> enumerator = symbolGeometry.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    GeometryObject current = enumerator.Current;
                    if (current is Curve)
                    {
                        IList<XYZ> curvePoints = (current as Curve).Tessellate();
                        foreach (XYZ point in curvePoints)
                        {
                            points.Add(new point2(point.X, point.Y));
                        }
                    }
                    else if (current is PolyLine)
                    {
                        IList<XYZ> polyLinePoints = (current as PolyLine).GetCoordinates();
                        foreach (XYZ point in polyLinePoints)
                        {
                            points.Add(new point2(point.X, point.Y));
                        }
                    }
                    else if (current is Solid)
                    {
                        foreach (Edge edge in (current as Solid).Edges)
                        {
                            foreach (XYZ point in edge.AsCurve().Tessellate())
                            {
                                points.Add(new point2(point.X, point.Y));
                            }
                        }
                    }
                    else if (current is Mesh)
                    {
                        foreach (XYZ point in (current as Mesh).Vertices)
                        {
                            points.Add(new point2(point.X, point.Y));
                        }
                    }
                    else if (current is GeometryInstance)
                    {
                        points.AddRange(GetAllPointPro(current as GeometryInstance, transform));
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// 获取图元几何信息的OBB包围盒
        /// </summary>
        /// <param name="geometryInstance"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        private OBoundingBox2 GetOBB(GeometryInstance geometryInstance, Transform transform)
        {
            // Feeds every flattened point of the block to OBBAlgorithm with default tolerances; a
            // null block returns null, and callers also handle a null result.
            if (geometryInstance == null)
            {
                return null;
            }
            List<point2> points = GetAllPointPro(geometryInstance, transform);

            //将收集到的所有点传入OBB定向包围盒算法计算定向包围盒

            OBBAlgorithm obbAlg = new OBBAlgorithm(new GeomTol());

            return obbAlg.GetOBB(points);
        }


        /// <summary>
        /// 获取几何图形中心
        /// </summary>
        /// <param name="geometryInstance"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        private XYZ GetGeometryInstanceCenter(GeometryInstance geometryInstance, Transform transform)
        {
            // Mean of the block's flattened points, so densely tessellated curves weigh more;
            // (0,0,0) when there are no points. The fallback in AlignFamilyInstanceToBlockByOBB
            // compares it with the box centre to choose the block axis direction.
            List<point2> points = GetAllPointPro(geometryInstance, transform);

            double centerX = 0;
            double centerY = 0;
            if (points.Count < 1)
            {
                return XYZ.Zero;
            }

            foreach (point2 point in points)
            {
                centerX = centerX + point.X;
                centerY = centerY + point.Y;
            }

            return new XYZ(centerX / points.Count, centerY / points.Count, 0);
        }
        #endregion



        /// <summary>
        /// Debug helper that replaces each point with its coordinates rounded to whole millimetres,
        /// then draws model lines through consecutive points at the active view's level elevation;
        /// errors are ignored.
        /// </summary>
        private void ConvertRevitPointToMilimeter(List<point2> pointList)
        {
            try
            {
                for (int i = 0; i < pointList.Count; i++)
                {
                    pointList[i] = new point2(Convert.ToInt32(MathTool.RevitTomm(pointList[i].X)), Convert.ToInt32(MathTool.RevitTomm(pointList[i].Y)));
                }

                List<Curve> curveList = new List<Curve>();
                double elevation = _curDoc.ActiveView.GenLevel.Elevation;
                for (int j = 0; j < pointList.Count - 1; j++)
                {
                    Curve curve = Line.CreateBound(new XYZ(pointList[j].X, pointList[j].Y, elevation), new XYZ(pointList[j + 1].X, pointList[j + 1].Y, elevation));
                    curveList.Add(curve);
                }

                ElementGeometryTool.PrintFaceModelline(_curDoc, XYZ.BasisZ, curveList, false);


            }
            catch (Exception)
            {

            }
        }
        //显示最小包围盒
        private void PrintOBBTest(OBoundingBox2 element)
        {
            // Debug helper that draws model lines between the box's _max and _min points at the
            // active view's level elevation; errors are ignored.
            try
            {
                List<Curve> curveList = new List<Curve>();
                double levelElevation = _curDoc.ActiveView.GenLevel.Elevation;
                List<point2> lines = new List<point2>() { element._max, element._min };
                for (int i = 0; i < lines.Count - 1; i++)
                {
                    Curve curve = Line.CreateBound(new XYZ(lines[i].X, lines[i].Y, levelElevation), new XYZ(lines[i + 1].X, lines[i + 1].Y, levelElevation));
                    curveList.Add(curve);
                }

                Line maxLine = Line.CreateBound(new XYZ(lines[lines.Count - 1].X, lines[lines.Count - 1].Y, levelElevation), new XYZ(lines[0].X, lines[0].Y, levelElevation));
                curveList.Add(maxLine);

                ElementGeometryTool.PrintFaceModelline(_curDoc, XYZ.BasisZ, curveList, false);


            }
            catch (Exception)
            {

            }



        }
        //显示OBB包围盒
        private void PrintOBB(OBoundingBox2 element)
        {
            // Debug helper that draws the OBB outline at the active view's level elevation. Its
            // corners are _min, _min plus the x axis scaled by the x length, _max, and _max minus
            // that vector, and it adds a diagonal from _min to _max.
            if (element == null)
            {
                return;
            }

            double levelElevation = _curDoc.ActiveView.GenLevel.Elevation;
            XYZ pointMin = new XYZ(element._min.X, element._min.Y, levelElevation);
            point2 maxPoint2 = element._min + element._xVec * element._xlength;
            XYZ pointX = new XYZ(maxPoint2.X, maxPoint2.Y, levelElevation);
            XYZ pointMax = new XYZ(element._max.X, element._max.Y, levelElevation);
            point2 minPoint2 = element._max - element._xVec * element._xlength;
            XYZ minPoint = new XYZ(minPoint2.X, minPoint2.Y, levelElevation);

            ElementGeometryTool.PrintFaceModelline(_curDoc, XYZ.BasisZ, new List<Curve>() { Line.CreateBound(new XYZ(pointMin.X, pointMin.Y, levelElevation), new XYZ(pointX.X, pointX.Y, levelElevation)),
           Line.CreateBound(new XYZ(pointX.X, pointX.Y, levelElevation), new XYZ(pointMax.X, pointMax.Y, levelElevation)),
           Line.CreateBound(new XYZ(pointMax.X, pointMax.Y, levelElevation), new XYZ(minPoint.X, minPoint.Y, levelElevation)),
           Line.CreateBound(new XYZ(minPoint.X, minPoint.Y, levelElevation), new XYZ(pointMin.X, pointMin.Y, levelElevation)),
            Line.CreateBound(new XYZ(pointMin.X, pointMin.Y, levelElevation), new XYZ(pointMax.X, pointMax.Y, levelElevation) )
            }, false);
        }
        //获取线的长度信息
        private double GetGeometryLineLength(GeometryInstance geometryInstance)
        {
            // Sums the lengths of all curves and polyline segments in the block, recursing into
            // nested blocks; GetSameBlockByGeometry compares these totals to tell blocks of the
            // same name apart. Returns 0 on any error.
            double result = 0;
            try
            {



                GeometryElement symbolGeometry = geometryInstance.GetInstanceGeometry();
                if (symbolGeometry != null)
                {
                    IEnumerator<GeometryObject> enumerator = symbolGeometry.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        GeometryObject current = enumerator.Current;
                        if (current is Curve)
                        {
                            result = result + (current as Curve).Length;
                        }
                        else if (current is PolyLine)
                        {
                            IList<XYZ> list = (current as PolyLine).GetCoordinates();
                            for (int i = 0; i < list.Count - 1; i++)
                            {
                                result = result + list[i].DistanceTo(list[i + 1]);
                            }
                        }
                        else
                        {
                            if (current is GeometryInstance)//嵌套块 递归实现
                            {
                                result = result + GetGeometryLineLength(current as GeometryInstance);
                            }
                        }
                    }
                }

                return result;
            }
            catch (Exception)
            {

                return 0;
            }
        }

        //连接件尺寸匹配
        private void MatchConnectorSize(FamilyInstance familyInstance, int matchType, Connector pConnector, out bool blongPath)
        {
            // Match type 1 takes the instance's first connector, and type 3 its in and out
            // connectors. Shapes must agree with pConnector unless the instance shape is Invalid;
            // then MEPCurveCommon.SetConnectSize is applied to each pair. blongPath is false on a
            // shape mismatch, for type 2 and for unknown types. Type 3 returns with the flag still
            // true and nothing sized when either connector is missing.
            blongPath = true;

            switch (matchType)
            {
                case 1:
                    {

                        ConnectorSetIterator cit = familyInstance.MEPModel.ConnectorManager.Connectors.ForwardIterator();
                        cit.MoveNext();
                        Connector pConnector2 = cit.Current as Connector;
                        if ((pConnector2.Shape != ConnectorProfileType.Invalid) && (pConnector2.Shape != pConnector.Shape))
                        {
                            blongPath = false;
                            return;
                        }

                        MEPCurveCommon.SetConnectSize(pConnector, pConnector2);


                        break;
                    }
                case 2:
                    {
                        blongPath = false;
                        break;
                    }
                case 3:
                    {
                        //分别找一个进口和一个出口连接件,以进口连接件为准
                        Connector inConnector = null;
                        Connector outConnector = null;
                        MEPCurveCommon.GetInAndOutConnect(familyInstance, out inConnector, out outConnector);

                        if (outConnector == null || inConnector == null)
                            return;

                        if (((inConnector.Shape != ConnectorProfileType.Invalid) && (inConnector.Shape != pConnector.Shape)) ||
                            ((outConnector.Shape != ConnectorProfileType.Invalid) && (outConnector.Shape != pConnector.Shape)))
                        {
                            blongPath = false;
                            return;
                        }


                        MEPCurveCommon.SetConnectSize(pConnector, inConnector);
                        MEPCurveCommon.SetConnectSize(pConnector, outConnector);


                        break;
                    }
                default:
                    {
                        blongPath = false;
                        break;
                    }
            }
        }

        //判定族的匹配方式

        private int GetInstanceMatchType(MEPCurve mepCurve, FamilyInstance familyInstance)
        {
            // Classifies how an instance sits on a straight curve: 3 when it has both an in and an
            // out connector, 1 when its hand orientation has a Z part of at most 0.001, and 2
            // otherwise. It returns 0 when the curve is missing or not a line.
            // SplitMepCurveByInstances and MatchConnectorSize act on these values.
            if (mepCurve != null)
            {
                LocationCurve locationCurve = mepCurve.Location as LocationCurve;
                if (locationCurve != null && locationCurve.Curve is Line)
                {
                    //出入口是否方向一致 分为有向族和无向族
                    Connector inConnector = null;
                    Connector outConnector = null;
                    MEPCurveCommon.GetInAndOutConnect(familyInstance, out inConnector, out outConnector);
                    if (outConnector != null && inConnector != null)
                    {
                        return 3;
                    }

                    LocationPoint lPoint = familyInstance.Location as LocationPoint;

                    if (familyInstance.HandOrientation != null && familyInstance.HandOrientation.Z <= 0.001)
                    {
                        //1个基本连接件
                        return 1;
                    }

                    //外置连接件 都为无向族
                    return 2;
                }
            }
            return 0;
        }
    }
}
