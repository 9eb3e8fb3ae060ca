/*
 * Pulls building elements out of CAD drawings through the native ExchangeInterface calls and turns
 * them into parameter arrays for beams, columns, piles, caps, foundations, grids, rooms, floors,
 * walls, doors and windows, closed areas and table sheets. Most readers follow one path: check the
 * file and layer lists, build native string arrays from the layer names, call the exporter with an
 * export struct by reference, then walk its unmanaged arrays. Each element is read by copying its
 * bytes into a reused buffer and turning them into a struct with BytesToStruct, and drawing
 * coordinates are converted from millimetres with MathTool.mmToRevit. The column, pile, cap and
 * foundation readers all share getColumnData and differ only in the type code and the optional
 * current level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.Runtime.InteropServices;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using System.IO;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Exception = System.Exception;
using Sollanix.ModBIM.CivilModel.Utils;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface
{
    /// <summary>
    /// Holds no instance state and every member is static, so each reader can be called on its own
    /// in any order.
    /// </summary>
    public class CSharpToInstanceParam
    {
        /// <summary>
        /// Sentinel meaning no current level was supplied; getColumnData uses it as the default for
        /// curLevel and skips all level correction when curLevel lies within 0.001 of it, leaving
        /// every level offset at 0.
        /// </summary>
        private const double InvalidLevel = -1e+09;

        #region public Function
        /// <summary>
        /// Reads beams from the given layers and returns one entry per exported line or arc, with
        /// its name, section size, offset and in-place (原位) size and offset. The wall and column
        /// curves given as context arrive in model coordinates and are moved back into drawing
        /// coordinates with the inverse of transCord, and the caller's WallCurve and ColumnCurve
        /// are overwritten in place with the transformed curves. heightIs0 and liangNum are reset
        /// first, so they read 0 whenever the method returns early.
        /// </summary>
        public static BeamsParam[] GetBeamData(Document document, string filePath, string[] beamLayer, string[] textLayer, List<Autodesk.Revit.DB.Curve> WallCurve, List<double> Widths, List<CurveArray> ColumnCurve, Transform transCord, bool isKua, bool bBreakSingleBeam, int maxWidth, ref int heightIs0, ref int liangNum)
        {
            heightIs0 = 0;
            liangNum = 0;
            // A missing file shows the shared no-file message and yields null, while an empty beam
            // layer list yields an empty array, so callers must handle both.
            if (!System.IO.File.Exists(filePath))
            {
                DllDataToCSharp.ShowNoFileInfo();
                return null;
            }
            if (beamLayer.GetLength(0) == 0)
                return new BeamsParam[0];
            // The inverse maps model coordinates back into the drawing's frame; a null inverse
            // ends the read with null.
            Transform transReverse = new Transform(transCord).Inverse;
            if (transReverse == null)
                return null;
            //数据转换
            for (int i = 0; i < WallCurve.Count; ++i)
                WallCurve[i] = WallCurve[i].CreateTransformed(transReverse);
            // The transformed walls become midlines with their widths, and Widths is paired with
            // WallCurve by index.
            WallMidLine wall = DllDataToCSharp.CurveToWall(WallCurve, Widths);
            List<Curve4C> listColumn = new List<Curve4C>();
            // Each column outline is transformed curve by curve and replaced inside the caller's
            // CurveArray, then converted to one Curve4C; all outlines go to the exporter together
            // as a single CloseExport.
            for (int i = 0; i < ColumnCurve.Count; ++i)
            {
                for (int j = 0; j < ColumnCurve[i].Size; ++j)
                    ColumnCurve[i][j] = ColumnCurve[i][j].CreateTransformed(transReverse);
                listColumn.Add(DllDataToCSharp.CurveToCurve4C(ColumnCurve[i]));
            }
            CloseExport columnMsg = DllDataToCSharp.Curve4CToCloseExport(listColumn);

            // Native string arrays for the layer names; they are released in the finally block
            // below, after the export has been read.
            JHStrAry4C beamLayerArr = DllDataToCSharp.NewJHStrAry4C(beamLayer);
            JHStrAry4C textLayerArr = DllDataToCSharp.NewJHStrAry4C(textLayer);
            BeamExport beamExport = new BeamExport();

            // The exporter fills beamExport with parallel unmanaged arrays: lines and arcs hold
            // geometry, while offset, size, YuanWeioffset, YuanWeisize, IsStd, YuanWeiIsStd and
            // names hold one entry per beam, indexed lines first and arcs after. A false return
            // ends the read with null.
            if (!ExchangeInterface.GetBeamData(filePath, beamLayerArr, textLayerArr, wall, columnMsg, isKua, bBreakSingleBeam, maxWidth, ref beamExport, InstanceBuilder.GetDwgScale()))
            {
                return null;
            }
            //读取名称，可能跨梁
            List<string> beamName = DllDataToCSharp.JHStrAry4CToString(beamExport.names);
            // Slot i matches entry i of every parallel array; slots whose arc cannot be built or
            // whose curve is null stay null.
            BeamParam[] beamParams = new BeamParam[beamExport.lineCount + beamExport.arcCount];
            try
            {
                bool useTextToName = false;
                // One scratch buffer serves every field read and is zeroed between reads.
                byte[] byteValue = new byte[512];
                for (int i = 0; i < (beamExport.lineCount + beamExport.arcCount); i++)
                {
                    Autodesk.Revit.DB.Curve beamCurve;
                    // Indices below lineCount read the line array, later ones read the arc array
                    // at i - lineCount. Example: with 5 lines and 3 arcs, i = 6 reads arc 1.
                    if (i < beamExport.lineCount)
                    {
                        // The element size comes from the managed struct layout, so the offset
                        // into the native array is i times that size.
                        int lineSize = Marshal.SizeOf(new LineExport());
                        Marshal.Copy(beamExport.lines + i * lineSize, byteValue, 0, lineSize);
                        LineExport line = (LineExport)DllDataToCSharp.BytesToStruct(byteValue, new LineExport().GetType());
                        beamCurve = DllDataToCSharp.ConvertToLine(line);
                        Array.Clear(byteValue, 0, 512);
                    }
                    else
                    {
                        int arcSize = Marshal.SizeOf(new ArcExport());
                        Marshal.Copy(beamExport.arcs + (i - beamExport.lineCount) * arcSize, byteValue, 0, arcSize);
                        ArcExport arc = (ArcExport)DllDataToCSharp.BytesToStruct(byteValue, new ArcExport().GetType());
                        try
                        {
                            // Centre and radius are converted from millimetres; the angles are
                            // used as given, measured from the X axis in the XY plane at elevation
                            // 0.
                            beamCurve = Arc.Create(new XYZ(MathTool.mmToRevit(arc.CenterX), MathTool.mmToRevit(arc.CenterY), 0), MathTool.mmToRevit(arc.Radius), arc.StartAngle,
                              arc.EndAngle, XYZ.BasisX, XYZ.BasisY);
                            Array.Clear(byteValue, 0, 512);
                        }
                        catch (Exception e)
                        {
                            // An arc that Revit refuses is skipped, which leaves its slot null and
                            // its offset, size and name entries unread.
                            continue;
                        }
                    }
                    // The main offset is kept as the exporter gave it, not passed through
                    // mmToRevit, and is only adjusted by the level rules below.
                    double offset = 0;
                    int offSize = Marshal.SizeOf(offset);
                    Marshal.Copy(beamExport.offset + i * offSize, byteValue, 0, offSize);
                    offset = (double)DllDataToCSharp.BytesToStruct(byteValue, offset.GetType());
                    Array.Clear(byteValue, 0, 512);
                    BeamSize beamSize = new BeamSize();
                    int sizeSize = Marshal.SizeOf(beamSize);
                    Marshal.Copy(beamExport.size + i * sizeSize, byteValue, 0, sizeSize);
                    beamSize = (BeamSize)DllDataToCSharp.BytesToStruct(byteValue, beamSize.GetType());
                    // A main height under 0.001 is recorded as missing and replaced by 1, a height
                    // the heightIs0 count below still treats as zero.
                    bool bIsHigh0 = beamSize.height < 0.001;
                    if (beamSize.height < 0.001)
                        beamSize.height = 1;
                    Array.Clear(byteValue, 0, 512);
                    //原位标注
                    double yuanweiOffset = 0;
                    int yuanPosSize = Marshal.SizeOf(yuanweiOffset);
                    Marshal.Copy(beamExport.YuanWeioffset + i * yuanPosSize, byteValue, 0, yuanPosSize);
                    // The raw in-place offset is multiplied by 1000, converted with mmToRevit,
                    // then divided by 1000 again; the result is the value from which the level
                    // elevation is subtracted further down.
                    yuanweiOffset = MathTool.mmToRevit((double)DllDataToCSharp.BytesToStruct(byteValue, yuanweiOffset.GetType()) * 1000);
                    yuanweiOffset /= 1000;
                    Array.Clear(byteValue, 0, 512);
                    BeamSize yuanweiBeamSize = new BeamSize();
                    int yuanweiSizeSize = Marshal.SizeOf(yuanweiBeamSize);
                    Marshal.Copy(beamExport.YuanWeisize + i * yuanweiSizeSize, byteValue, 0, yuanweiSizeSize);
                    yuanweiBeamSize = (BeamSize)DllDataToCSharp.BytesToStruct(byteValue, yuanweiBeamSize.GetType());
                    Array.Clear(byteValue, 0, 512);
                    // Negative in-place dimensions are clamped to 0 so they count as absent in the
                    // checks that follow.
                    yuanweiBeamSize.width = yuanweiBeamSize.width < 0 ? 0 : yuanweiBeamSize.width;
                    yuanweiBeamSize.height = yuanweiBeamSize.height < 0 ? 0 : yuanweiBeamSize.height;
                    //跨梁
                    if (bIsHigh0 && yuanweiBeamSize.width > 0.001)
                    {
                        // When the main section had no height but an in-place width exists, the
                        // in-place section becomes the main one and the in-place one is cleared.
                        // Example: main 300 x 0 with in-place 250 x 600 ends as main 250 x 600 and
                        // in-place 0 x 0, while main 300 x 0 with in-place width 0 keeps 300 x 1.
                        beamSize.width = yuanweiBeamSize.width;
                        yuanweiBeamSize.width = 0;
                        beamSize.height = yuanweiBeamSize.height;
                        yuanweiBeamSize.height = 0;
                    }

                    // Sections go from millimetres to Revit units only here, after the swap, as X
                    // = width and Y = height; the heightIs0 count reads these Y values.
                    TMPoint size = new TMPoint(MathTool.mmToRevit(beamSize.width), MathTool.mmToRevit(beamSize.height));
                    TMPoint yuanWeiSize = new TMPoint(MathTool.mmToRevit(yuanweiBeamSize.width), MathTool.mmToRevit(yuanweiBeamSize.height));
                    //根据Level值修正梁标高,正数低梁，负数高梁
                    Array.Clear(byteValue, 0, 512);
                    // IsStd holds one int per beam; the value 1 marks the main offset for the
                    // level correction below.
                    Marshal.Copy(beamExport.IsStd + i * Marshal.SizeOf(0), byteValue, 0, Marshal.SizeOf(0));
                    int isStd = (int)DllDataToCSharp.BytesToStruct(byteValue, 0.GetType());
                    Array.Clear(byteValue, 0, 512);
                    Document curDocument = document;
                    // The elevation of this level feeds both offset corrections below.
                    Level curLevel = LevelTool.GetCurrentLevel(curDocument);                  //修正
                    // An offset marked standard with no in-place offset is relative to the current
                    // level, so the level elevation is removed. The offset is in metres, as
                    // BeamModeling reads it, so the elevation is taken in metres too.
                    if (Math.Abs(yuanweiOffset) < 0.001 && isStd == 1)
                        offset -= MathTool.RevitTomm(curLevel.Elevation) / 1000.0;

                    //修正原位标注的Z值
                    Marshal.Copy(beamExport.YuanWeiIsStd + i * Marshal.SizeOf(0), byteValue, 0, Marshal.SizeOf(0));
                    // YuanWeiIsStd marks the in-place offset; when it is 1 and the offset is
                    // non-zero, the level elevation is subtracted from it without any unit
                    // conversion, unlike the main offset above.
                    int yuanWeiIsStd = (int)DllDataToCSharp.BytesToStruct(byteValue, 0.GetType());
                    Array.Clear(byteValue, 0, 512);
                    if (Math.Abs(yuanweiOffset) > 0.001 && yuanWeiIsStd == 1)
                        yuanweiOffset -= curLevel.Elevation;

                    //如果没有标高信息，而原位标注有标高信息
                    if (bIsHigh0 && Math.Abs(offset) < 0.001 && Math.Abs(yuanweiOffset) > 0.001)
                    {
                        // A beam with no main height and no main offset takes its in-place offset
                        // as the main one, converted with RevitTomm and divided by 1000 like the
                        // elevation in the main correction above, and the in-place offset is
                        // cleared.
                        offset = MathTool.RevitTomm(yuanweiOffset) / 1000.0;
                        yuanweiOffset = 0;
                    }

                    string mainTotal = Convert.ToInt32(beamSize.width).ToString() + "X" + Convert.ToInt32(beamSize.height).ToString();
                    // beamName is indexed like the geometry, so it must hold at least lineCount +
                    // arcCount entries.
                    string fullName = beamName[i];
                    if (useTextToName)
                        fullName = mainTotal;
                    if (beamCurve != null)
                    {
                        // BeamParam receives the converted section sizes and both offsets as
                        // adjusted above.
                        BeamParam beamParam = new BeamParam(beamCurve, fullName, size, offset, yuanWeiSize, yuanweiOffset);
                        beamParams[i] = beamParam;
                    }
                }
            }
            finally
            {
                // Runs whether or not a read throws, releasing both layer arrays and every native
                // array in beamExport, so nothing in beamExport may be read after this.
                DllDataToCSharp.FreeJHStrAry4C(beamLayerArr);
                DllDataToCSharp.FreeJHStrAry4C(textLayerArr);
                ExchangeInterface.FreeBeam(ref beamExport);
            }

            var fullList = beamParams.ToList();
            // heightIs0 counts beams whose main and in-place heights are both under 1.1 mm,
            // which includes every placeholder height of 1 mm. liangNum counts all slots,
            // including the null ones.
            var smallList = fullList.FindAll(o => o != null && (o._YuanWeiSize._Y < MathTool.mmToRevit(1.1) && o._Size._Y < MathTool.mmToRevit(1.1)));
            heightIs0 = smallList.Count;
            liangNum = fullList.Count;
            return DllDataToCSharp.BeamToBeams(beamParams);
        }

        /// <summary>
        /// Caps are read as type 2 of the shared column reader, with curLevel enabling the relative
        /// and absolute level correction; a null from the reader passes straight through, otherwise
        /// the columns are converted to caps.
        /// </summary>
        public static CapsParam[] GetCapData(string filePath, string[] lineLayers, string[] textLayers, double curLevel)
        {
            ColumnsParam[] columnsArray = getColumnData(filePath, lineLayers, textLayers, 2, curLevel);

            if (columnsArray == null)
                return null;

            return DllDataToCSharp.ColumnsToCaps(columnsArray);
        }


        /// <summary>
        /// Works like GetCapData but with type 3, so foundations come back as CapsParam built the
        /// same way.
        /// </summary>
        public static CapsParam[] GetFoundationData(string filePath, string[] lineLayers, string[] textLayers, double curLevel)
        {
            ColumnsParam[] columnsArray = getColumnData(filePath, lineLayers, textLayers, 3, curLevel);

            if (columnsArray == null)
                return null;

            return DllDataToCSharp.ColumnsToCaps(columnsArray);
        }

        /// <summary>
        /// Finds closed regions formed by the given curves with the native GetClosed, passing the
        /// column locations as points, and flattens every returned loop set into one list of
        /// CurveArray. isYiJian and dMinArea are passed through unchanged, and only closedCur.count
        /// decides how many regions are read.
        /// </summary>
        public static List<CurveArray> GetClosedArea(List<Autodesk.Revit.DB.Curve> curList, List<XYZ> columnLoctionList, bool isYiJian = false, double dMinArea = 0)
        {
            List<CurveArray> curveArr = new List<CurveArray>();
            Curve4C cur = DllDataToCSharp.CurveToCurve4C(curList);
            JHPointAry4C pts = DllDataToCSharp.NewJHPointAry4C(columnLoctionList.ToArray());
            CloseExport closedCur = new CloseExport();

            ExchangeInterface.GetClosed(ref cur, pts, ref closedCur, isYiJian, dMinArea);

            XYZ basePt = new XYZ(0, 0, 0);

            // Shared 1024-byte scratch buffer; each Curve4C element is copied in and the buffer is
            // cleared before conversion.
            byte[] byteValue = new byte[1024];

            for (int i = 0; i < closedCur.count; ++i)
            {
                Curve4C temp = new Curve4C();
                Marshal.Copy(closedCur.ClosedCurves + i * Marshal.SizeOf(temp), byteValue, 0, Marshal.SizeOf(temp));
                temp = (Curve4C)DllDataToCSharp.BytesToStruct(byteValue, temp.GetType());
                Array.Clear(byteValue, 0, 1024);
                // One Curve4C may yield several loops; all are appended in order and the base
                // point output is discarded, while a null conversion adds nothing.
                CurveArrArray temps = DllDataToCSharp.Curve4CToCurve(temp, out basePt);

                if (temps != null)
                {
                    for (int j = 0; j < temps.Size; ++j)
                    {
                        curveArr.Add(temps[j]);
                    }
                }
            }

            // Releases the native region array once every region has been copied into Revit
            // curves.
            ExchangeInterface.FreeClosed(ref closedCur);

            return curveArr;
        }

        /// <summary>
        /// Variant of GetClosedArea in which the native side reads the boundary curves from the
        /// listed drawing layers, with no column points and 0 passed where GetClosedArea passes
        /// dMinArea.
        /// </summary>
        public static List<CurveArray> GetCloseTest(string filePath, string[] layers, bool isYiJian)
        {
            List<CurveArray> curveArr = new List<CurveArray>();
            JHStrAry4C layer = DllDataToCSharp.NewJHStrAry4C(layers);
            CloseExport closedCur = new CloseExport();

            ExchangeInterface.GetCloseFromDwg(filePath, layer, ref closedCur, isYiJian, 0);

            XYZ basePt = new XYZ(0, 0, 0);

            byte[] byteValue = new byte[1024];

            for (int i = 0; i < closedCur.count; ++i)
            {
                Curve4C temp = new Curve4C();
                Marshal.Copy(closedCur.ClosedCurves + i * Marshal.SizeOf(temp), byteValue, 0, Marshal.SizeOf(temp));
                temp = (Curve4C)DllDataToCSharp.BytesToStruct(byteValue, temp.GetType());
                Array.Clear(byteValue, 0, 1024);
                CurveArrArray temps = DllDataToCSharp.Curve4CToCurve(temp, out basePt);

                if (temps != null)
                {
                    for (int j = 0; j < temps.Size; ++j)
                    {
                        curveArr.Add(temps[j]);
                    }
                }
            }

            ExchangeInterface.FreeClosed(ref closedCur);

            return curveArr;
        }

        /// <summary>
        /// Plain columns are type 0 and use the default curLevel, so every returned column has a
        /// level offset of 0.
        /// </summary>
        public static ColumnsParam[] GetColumnData(string filePath, string[] lineLayers, string[] textLayers)
        {
            return getColumnData(filePath, lineLayers, textLayers, 0);
        }

        /// <summary>
        /// Floors are derived from the room labels read by GetRoomData; a null from it is handed to
        /// roomToFloors as is.
        /// </summary>
        public static FloorsParam[] GetFloorData(string filePath, string[] textLayers)
        {
            RoomsParam[] roomsArray = GetRoomData(filePath, textLayers);
            return DllDataToCSharp.roomToFloors(roomsArray);
        }

        /// <summary>
        /// Reads axis lines and arcs with their labels into one GridParam each, lines first and
        /// arcs after, in the same order as axis.Names. Errors while reading are swallowed, so the
        /// result can be null, partly filled with null slots, or complete.
        /// </summary>
        public static GridParam[] GetGridData(string filePath, string[] axisLayer, string[] textLayer)
        {
            if (!System.IO.File.Exists(filePath))
            {
                // Unlike the other readers, the missing-file message is shown here directly in a
                // message box.
                DXMessageBox.Show("文件不存在， 请指定正确的dwg文件路径", "抽取资源", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return null;
            }
            filePath = DllDataToCSharp.ConvertCadFile(filePath);
            if (axisLayer.GetLength(0) == 0)
                return new GridParam[0];

            JHStrAry4C axisLayerArr = DllDataToCSharp.NewJHStrAry4C(axisLayer);
            JHStrAry4C textLayerArr;
            
            // With no text layers given, the axis layers are searched for labels as well.
            if (textLayer.GetLength(0) != 0)
                textLayerArr = DllDataToCSharp.NewJHStrAry4C(textLayer);//axisText
            else
                textLayerArr = DllDataToCSharp.NewJHStrAry4C(axisLayer);//axisText

            AxisExport axis = new AxisExport();
            axis.Arcs = IntPtr.Zero;
            axis.Lines = IntPtr.Zero;
            GridParam[] gridParams = null;
            try
            {
                // The return value is not used; the counts written into axis decide what is read.
                ExchangeInterface.GetHyAxisData(filePath, axisLayerArr, textLayerArr, ref axis, InstanceBuilder.GetDwgScale());

                List<string> axisNames = DllDataToCSharp.JHStrAry4CToString(axis.Names);

                // Slot i holds line i for i < LineCount and arc i - LineCount after that.
                gridParams = new GridParam[axis.LineCount + axis.arcCount];
                byte[] byteValue = new byte[512];
                for (int i = 0; i < axis.LineCount; i++)
                {
                    LineExport lineData = new LineExport();
                    Marshal.Copy(axis.Lines + i * Marshal.SizeOf(lineData), byteValue, 0, Marshal.SizeOf(lineData));
                    lineData = (LineExport)DllDataToCSharp.BytesToStruct(byteValue, lineData.GetType());
                    Line line = DllDataToCSharp.ConvertToLine(lineData);
                    List<Autodesk.Revit.DB.Curve> curList = new List<Autodesk.Revit.DB.Curve>();
                    curList.Add(line);
                    Array.Clear(byteValue, 0, 512);

                    int useExcist = 0;
                    GridParam gridp = new GridParam(curList, axisNames[i], useExcist);
                    gridParams[i] = gridp;
                    Array.Clear(byteValue, 0, 512);
                }

                for (int i = 0; i < axis.arcCount; i++)
                {
                    // Each arc entry is itself an array of arcs, so one grid can be made of
                    // several arc segments converted together.
                    JHArcAry4C arc = new JHArcAry4C();
                    Marshal.Copy(axis.Arcs + i * Marshal.SizeOf(arc), byteValue, 0, Marshal.SizeOf(arc));
                    arc = (JHArcAry4C)DllDataToCSharp.BytesToStruct(byteValue, arc.GetType());
                    List<Autodesk.Revit.DB.Curve> arcs = DllDataToCSharp.JHArcAryToList(arc);
                    Array.Clear(byteValue, 0, 512);
                    int useExcist = 0;
                    // Arc names follow the line names in axis.Names, hence the LineCount shift.
                    GridParam gridp = new GridParam(arcs, axisNames[i + axis.LineCount], useExcist);
                    gridParams[i + axis.LineCount] = gridp;
                    Array.Clear(byteValue, 0, 512);
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                // Frees both layer arrays and the axis export whether or not reading failed.
                DllDataToCSharp.FreeJHStrAry4C(axisLayerArr);
                DllDataToCSharp.FreeJHStrAry4C(textLayerArr);
                ExchangeInterface.FreeAxis(ref axis);
            }
            return gridParams;
        }

        /// <summary>
        /// Piles are type 1 with no current level, so their level offsets stay 0.
        /// </summary>
        public static PilesParam[] GetPileData(string filePath, string[] lineLayers, string[] textLayers)
        {
            ColumnsParam[] columnsArray = getColumnData(filePath, lineLayers, textLayers, 1);

            if (columnsArray == null)
                return null;

            return DllDataToCSharp.ColumnsToPiles(columnsArray);
        }

        /// <summary>
        /// Asks the native side for a product id and a list of version strings; proId is set by the
        /// call and proVer gets only the first string of the list.
        /// </summary>
        public static void GetProInfo(ref int proId, ref string proVer)
        {
            JHStrAry4C sVersion = new JHStrAry4C();
            ExchangeInterface.GetProInfo(ref proId, ref sVersion);
            List<string> version = DllDataToCSharp.JHStrAry4CToString(sVersion);
            proVer = version[0];
        }

        /// <summary>
        /// Reads room label positions from the text layers; each point becomes a RoomParam named by
        /// the label at the same index, with its base point converted from millimetres.
        /// </summary>
        public static RoomsParam[] GetRoomData(string filePath, string[] textLayers)
        {
            if (!System.IO.File.Exists(filePath))
            {
                DllDataToCSharp.ShowNoFileInfo();
                return null;
            }
            filePath = DllDataToCSharp.ConvertCadFile(filePath);
            if (textLayers.GetLength(0) == 0)
                return new RoomsParam[0];

            JHStrAry4C textLayerArr = DllDataToCSharp.NewJHStrAry4C(textLayers);
            RoomFloorExport rooms = new RoomFloorExport();

            if (!ExchangeInterface.GetRoomFloorData(filePath, textLayerArr, ref rooms))
                return null;

            List<string> roomNames = DllDataToCSharp.JHStrAry4CToString(rooms.names);
            RoomParam[] roomParams = new RoomParam[rooms.pointCount];
            try
            {
                for (int i = 0; i < rooms.pointCount; i++)
                {
                    pointExport point = new pointExport();
                    // A fresh 512-byte buffer is made for each point, so no clearing is needed
                    // between reads.
                    byte[] byteValue = new byte[512];
                    Marshal.Copy(rooms.points + i * Marshal.SizeOf(point), byteValue, 0, Marshal.SizeOf(point));
                    point = (pointExport)DllDataToCSharp.BytesToStruct(byteValue, point.GetType());
                    TMPoint basePt = new TMPoint(MathTool.mmToRevit(point.X), MathTool.mmToRevit(point.Y));
                    RoomParam roomParam = new RoomParam(roomNames[i], string.Empty, basePt);
                    roomParams[i] = roomParam;
                }
            }
            finally
            {
                DllDataToCSharp.FreeJHStrAry4C(textLayerArr);
                ExchangeInterface.FreeRoomFloor(ref rooms);
            }
            return DllDataToCSharp.roomTorooms(roomParams);
        }

        /// <summary>
        /// Reads wall centre lines and arcs with their thicknesses from the wall layers, passing
        /// the window and door layers and the preset widths to the exporter, then snaps each width
        /// to a matching preset. Lines fill the first lineCount slots and arcs the rest, and the
        /// native width array is shared across both in that order.
        /// </summary>
        public static WallsParam[] GetWallData(string filePath, string[] wallLayer, string[] winDoorLayer, List<double> preWidthList)
        {
            if (!System.IO.File.Exists(filePath))
            {
                DllDataToCSharp.ShowNoFileInfo();
                return null;
            }
            filePath = DllDataToCSharp.ConvertCadFile(filePath);
            if (wallLayer.GetLength(0) == 0)
                return new WallsParam[0];

            JHStrAry4C wallLayerArr = DllDataToCSharp.NewJHStrAry4C(wallLayer);
            JHStrAry4C winDoorLayerArr = DllDataToCSharp.NewJHStrAry4C(winDoorLayer);
            WallExport wall = new WallExport();
            WidthArray width = DllDataToCSharp.ListToWidthArray(preWidthList);

            if (!ExchangeInterface.GetWallData(filePath, wallLayerArr, winDoorLayerArr, width, ref wall, InstanceBuilder.GetDwgScale()))
            {
                return null;
            }

            WallParam[] wallParams = new WallParam[wall.lineCount + wall.arcCount];
            try
            {
                //直线
                for (int i = 0; i < wall.lineCount; i++)
                {
                    // Each segment has its own try, so a failing line leaves only its slot null
                    // and the loop goes on.
                    try
                    {
                        LineExport lc = new LineExport();
                        byte[] byteValue = new byte[512];
                        Marshal.Copy(wall.lines + i * Marshal.SizeOf(lc), byteValue, 0, Marshal.SizeOf(lc));
                        lc = (LineExport)DllDataToCSharp.BytesToStruct(byteValue, lc.GetType());
                        Line lin = DllDataToCSharp.ConvertToLine(lc);
                        Array.Clear(byteValue, 0, 512);
                        // The width is read raw, without mmToRevit, so AdjustWallWidth compares it
                        // with preWidthList exactly as the exporter gave it.
                        double segmentWidth = 0;
                        Marshal.Copy(wall.width + i * Marshal.SizeOf(segmentWidth), byteValue, 0, Marshal.SizeOf(segmentWidth));
                        segmentWidth = (double)DllDataToCSharp.BytesToStruct(byteValue, segmentWidth.GetType());
                        Array.Clear(byteValue, 0, 512);

                        WallParam wallParam = new WallParam(lin, string.Empty, string.Empty, segmentWidth, 0, false, string.Empty);
                        wallParams[i] = wallParam;
                    }
                    catch (Exception e)
                    {
                    }
                }
                //圆弧
                for (int i = 0; i < wall.arcCount; i++)
                {
                    try
                    {
                        ArcExport arcExport = new ArcExport();
                        byte[] byteValue = new byte[512];
                        Marshal.Copy(wall.arcs + i * Marshal.SizeOf(arcExport), byteValue, 0, Marshal.SizeOf(arcExport));
                        arcExport = (ArcExport)DllDataToCSharp.BytesToStruct(byteValue, arcExport.GetType());
                        Arc arc = Arc.Create(new XYZ(MathTool.mmToRevit(arcExport.CenterX), MathTool.mmToRevit(arcExport.CenterY), 0), MathTool.mmToRevit(arcExport.Radius), arcExport.StartAngle, arcExport.EndAngle, XYZ.BasisX, XYZ.BasisY);
                        Array.Clear(byteValue, 0, 512);
                        double segmentWidth = 0;
                        // Arc widths follow the line widths in the shared array, hence the
                        // lineCount offset.
                        Marshal.Copy(wall.width + (i + wall.lineCount) * Marshal.SizeOf(segmentWidth), byteValue, 0, Marshal.SizeOf(segmentWidth));
                        segmentWidth = (double)DllDataToCSharp.BytesToStruct(byteValue, segmentWidth.GetType());
                        Array.Clear(byteValue, 0, 512);

                        WallParam wallParam = new WallParam(arc, string.Empty, string.Empty, segmentWidth, 0, false, string.Empty);
                        wallParams[wall.lineCount + i] = wallParam;
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                DllDataToCSharp.FreeJHStrAry4C(wallLayerArr);
                DllDataToCSharp.FreeJHStrAry4C(winDoorLayerArr);
                ExchangeInterface.FreeWall(ref wall);
            }

            // Rounding and snapping run after the native export is freed and skip null slots.
            AdjustWallWidth(wallParams, preWidthList);
            return DllDataToCSharp.WallToWalls(wallParams);
        }


        /// <summary>
        /// Locates window and door insertion points along the given walls and returns each with its
        /// name, direction, type and door flag. WallCurve and Widths must be the same length or an
        /// empty array is returned, and the wall curves are moved into drawing coordinates with the
        /// inverse of transCord, replacing the caller's list entries.
        /// </summary>
        public static DoorWindowsParam[] GetWinDoorData(string filePath, string[] winDoorLayer, string[] textLayers, List<Autodesk.Revit.DB.Curve> WallCurve, List<double> Widths, Transform transCord, bool bIsHaveDimsion)
        {
            if (!System.IO.File.Exists(filePath))
            {
                DllDataToCSharp.ShowNoFileInfo();
                return null;
            }
            filePath = DllDataToCSharp.ConvertCadFile(filePath);
            if (WallCurve.Count != Widths.Count)
                return new DoorWindowsParam[0];
            Transform transReverse = new Transform(transCord).Inverse;
            if (transReverse == null)
                return null;
            //数据转换
            for (int i = 0; i < WallCurve.Count; ++i)
                WallCurve[i] = WallCurve[i].CreateTransformed(transReverse);
            JHStrAry4C winDoorLayerArr = DllDataToCSharp.NewJHStrAry4C(winDoorLayer);
            JHStrAry4C textLayerArr = DllDataToCSharp.NewJHStrAry4C(textLayers);
            WallMidLine wall = DllDataToCSharp.CurveToWall(WallCurve, Widths);
            WinDoorExport winDoorExport = new WinDoorExport();
            // The wall midline is passed by reference to the exporter, and its native arrays are
            // freed in the finally block below.
            if (!ExchangeInterface.GetHyWinDoorData(filePath, winDoorLayerArr, textLayerArr, bIsHaveDimsion, ref wall, ref winDoorExport, InstanceBuilder.GetDwgScale()))
            {
                return null;
            }
            //构造数据
            List<string> winDoorName = DllDataToCSharp.JHStrAry4CToString(winDoorExport.names);
            DoorWindowParam[] doorWindowParams = new DoorWindowParam[winDoorExport.pointCount];
            // Three scratch buffers: byteValue for the point, intValue for direction and type,
            // isDoor for the door flag; all are cleared at the end of each opening.
            byte[] byteValue = new byte[512];
            byte[] intValue = new byte[512];
            byte[] isDoor = new byte[512];
            try
            {
                for (int i = 0; i < winDoorExport.pointCount; i++)
                {
                    pointExport point = new pointExport();
                    Marshal.Copy(winDoorExport.points + i * Marshal.SizeOf(point), byteValue, 0, Marshal.SizeOf(point));
                    point = (pointExport)DllDataToCSharp.BytesToStruct(byteValue, point.GetType());
                    Marshal.Copy(winDoorExport.DoorDirarr + i * Marshal.SizeOf(0), intValue, 0, Marshal.SizeOf(0));
                    int dir = (int)DllDataToCSharp.BytesToStruct(intValue, 0.GetType());
                    Array.Clear(intValue, 0, 512);
                    Marshal.Copy(winDoorExport.DoorType + i * Marshal.SizeOf(0), intValue, 0, Marshal.SizeOf(0));
                    int type = (int)DllDataToCSharp.BytesToStruct(intValue, 0.GetType());
                    Marshal.Copy(winDoorExport.IsDoor + i * Marshal.SizeOf(0), isDoor, 0, Marshal.SizeOf(0));
                    int isdoor = (int)DllDataToCSharp.BytesToStruct(isDoor, 0.GetType());

                    // Openings are placed at elevation 0; only X and Y are converted from
                    // millimetres.
                    XYZ basePt = new XYZ(MathTool.mmToRevit(point.X), MathTool.mmToRevit(point.Y), 0);
                    // The size stays an empty TMPoint here, and dir, type and isdoor pass through
                    // as the exporter's ints.
                    DoorWindowParam doorParam = new DoorWindowParam(winDoorName[i], string.Empty, string.Empty, basePt, new TMPoint(), 0, false, dir, type, isdoor);

                    doorWindowParams[i] = doorParam;
                    Array.Clear(byteValue, 0, 512);
                    Array.Clear(intValue, 0, 512);
                    Array.Clear(isDoor, 0, 512);
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                DllDataToCSharp.FreeJHStrAry4C(winDoorLayerArr);
                DllDataToCSharp.FreeJHStrAry4C(textLayerArr);
                // The wall midline arrays built by CurveToWall are released with
                // Marshal.FreeHGlobal, the opening export through FreeHyWinDoor.
                Marshal.FreeHGlobal(wall.arc);
                Marshal.FreeHGlobal(wall.arcWidth);
                Marshal.FreeHGlobal(wall.line);
                Marshal.FreeHGlobal(wall.lineWidth);
                ExchangeInterface.FreeHyWinDoor(ref winDoorExport);
            }

            return DllDataToCSharp.doorTodoors(doorWindowParams);
        }

        /// <summary>
        /// Reads a table from the drawing inside the window from startXyz to endXyz and returns its
        /// cells row by row as strings. Only X and Y of the corners are used, converted from Revit
        /// units to millimetres. Returns null when the file is missing, the exporter fails, or
        /// reading the cells throws.
        /// </summary>
        public static SheetData GetSheetData(string filePath, XYZ startXyz, XYZ endXyz)
        {
            if (!System.IO.File.Exists(filePath))
            {
                DllDataToCSharp.ShowNoFileInfo();
                return null;
            }
            SheetExport sheetExport = new SheetExport();

            pointExport startPoint = new pointExport()
            {
                X = MathTool.RevitTomm(startXyz.X),
                Y = MathTool.RevitTomm(startXyz.Y)
            };

            pointExport endPoint = new pointExport()
            {
                X = MathTool.RevitTomm(endXyz.X),
                Y = MathTool.RevitTomm(endXyz.Y)
            };

            if (ExchangeInterface.GetSheetData(filePath, startPoint, endPoint, ref sheetExport, InstanceBuilder.GetDwgScale()))
            {
                try
                {
                    SheetData sheetData = new SheetData();
                    sheetData.RowCount = sheetExport.RowCount;
                    sheetData.ColCount = sheetExport.ColumnCount;
                    // Cells are stored one after another, each ElemBytes long. Example: 3 rows, 4
                    // columns and ElemBytes 32 give 12 cells read from 384 bytes, with pData
                    // advancing 32 each time.
                    int count = sheetData.RowCount * sheetData.ColCount;
                    byte[] bytes = new byte[sheetExport.ElemBytes];
                    IntPtr pData = sheetExport.DataPtr;
                    for (int i = 0; i < count; i++)
                    {
                        // Every copy overwrites the whole buffer, so it needs no clearing between
                        // cells.
                        Marshal.Copy(pData, bytes, 0, sheetExport.ElemBytes);
                        // Cells are decoded with the default encoding, cut at the first NUL and
                        // stripped of CR LF pairs, so multi-line cell text is joined into one
                        // line.
                        string valS = System.Text.Encoding.Default.GetString(bytes);
                        int idxTerm = valS.IndexOf('\0');
                        if (idxTerm > -1)
                            valS = valS.Substring(0, idxTerm);

                        sheetData.AddItem(valS.Replace("\r\n", ""));
                        pData += sheetExport.ElemBytes;
                    }
                    return sheetData;
                }
                catch (Exception e)
                {
                }finally
                {
                    // Frees the sheet export after the cells are copied; after a swallowed
                    // exception the method falls through to return null.
                    ExchangeInterface.FreeSheet(ref sheetExport);
                }
            }
            return null;
        }
        #endregion

        #region Private Function
        /// <summary>
        /// Shared reader behind the column, pile, cap and foundation methods, which pass type 0, 1,
        /// 2 and 3. Normal columns come back as parallel arrays of shape id, rotation, insertion
        /// point, parameters and level, and GetCommonParam builds them in one call; special columns
        /// follow, each described by its own outline. The names, level values and level types cover
        /// normal columns first and special columns after. Exceptions are swallowed, so a failure
        /// returns whatever was built before it.
        /// </summary>
        private static ColumnsParam[] getColumnData(string filePath, string[] lineLayers, string[] textLayers, int type, double curLevel = InvalidLevel)
        {
            if (!System.IO.File.Exists(filePath))
            {
                DllDataToCSharp.ShowNoFileInfo();
                return null;
            }
            filePath = DllDataToCSharp.ConvertCadFile(filePath);
            if (lineLayers.GetLength(0) == 0)
                return new ColumnsParam[0];

            JHStrAry4C lineLayerArr = DllDataToCSharp.NewJHStrAry4C(lineLayers);
            JHStrAry4C textLayerArr = DllDataToCSharp.NewJHStrAry4C(textLayers);
            ColumnExport column = new ColumnExport();

            if (!ExchangeInterface.GetColumnData(filePath, lineLayerArr, textLayerArr, type, ref column, InstanceBuilder.GetDwgScale()))
                return null;

            //数据转换
            List<string> name = DllDataToCSharp.JHStrAry4CToString(column.names);
            // Filled per normal column in the same index order, then handed to GetCommonParam
            // together.
            List<int> shapeid = new List<int>();
            List<double> rotate = new List<double>();
            List<pointExport> insertPt = new List<pointExport>();
            List<DataType.ColumnParam> columnParam = new List<DataType.ColumnParam>();
            List<double> curLevels = new List<double>();

            byte[] byteValue = new byte[1024];
            List<ColumnsParam> columnsParams = new List<ColumnsParam>();
            try
            {
                for (int i = 0; i < column.normalcount; ++i)
                {
                    Marshal.Copy(column.shapeID + i * Marshal.SizeOf(0), byteValue, 0, Marshal.SizeOf(0));
                    int sapid = (int)DllDataToCSharp.BytesToStruct(byteValue, 0.GetType());
                    Array.Clear(byteValue, 0, 1024);
                    shapeid.Add(sapid);
                    double angle = 0;
                    Marshal.Copy(column.rotate + i * Marshal.SizeOf(angle), byteValue, 0, Marshal.SizeOf(angle));
                    angle = (double)DllDataToCSharp.BytesToStruct(byteValue, angle.GetType());
                    Array.Clear(byteValue, 0, 1024);
                    rotate.Add(angle);
                    pointExport pos = new pointExport();
                    Marshal.Copy(column.insertPt + i * Marshal.SizeOf(pos), byteValue, 0, Marshal.SizeOf(pos));
                    pos = (pointExport)DllDataToCSharp.BytesToStruct(byteValue, pos.GetType());
                    Array.Clear(byteValue, 0, 1024);
                    insertPt.Add(pos);
                    DataType.ColumnParam pa = new DataType.ColumnParam();
                    Marshal.Copy(column.parameters + i * Marshal.SizeOf(pa), byteValue, 0, Marshal.SizeOf(pa));
                    pa = (DataType.ColumnParam)DllDataToCSharp.BytesToStruct(byteValue, pa.GetType());
                    Array.Clear(byteValue, 0, 1024);
                    columnParam.Add(pa);
                    double tempLevel = 0;
                    Marshal.Copy(column.dLevel + i * Marshal.SizeOf(tempLevel), byteValue, 0, Marshal.SizeOf(tempLevel));
                    tempLevel = (double)DllDataToCSharp.BytesToStruct(byteValue, tempLevel.GetType());
                    Array.Clear(byteValue, 0, 1024);
                    Marshal.Copy(column.nLevelType + i * Marshal.SizeOf(0), byteValue, 0, Marshal.SizeOf(0));
                    int nLevelType = (int)DllDataToCSharp.BytesToStruct(byteValue, 0.GetType());
                    Array.Clear(byteValue, 0, 1024);
                    double fixLevel = 0;
                    // Level correction only applies when a real curLevel was passed: type 1 is
                    // relative to it, type 0 absolute, and any other type leaves 0. Example:
                    // tempLevel 3500, curLevel 3000 and type 1 give (3500 - 3000) / 1000 = 0.5 for
                    // a normal column.
                    if (Math.Abs(curLevel - InvalidLevel) > 0.001)
                    {
                        if (nLevelType == 1)
                            fixLevel = (tempLevel - curLevel) / 1000.0;//相对值
                        else if (nLevelType == 0)
                            fixLevel = tempLevel / 1000.0;//绝对值
                    }
                    curLevels.Add(fixLevel);
                }

                // columnsParams is replaced here; if an exception comes before this line, the
                // method returns the empty list created above.
                columnsParams = DllDataToCSharp.GetCommonParam(name, shapeid, rotate, insertPt, columnParam, curLevels, column.normalcount);
                for (int i = 0; i < column.specialcount; ++i)
                {
                    SpecialColumn special = new SpecialColumn();
                    Marshal.Copy(column.specials + i * Marshal.SizeOf(special), byteValue, 0, Marshal.SizeOf(special));
                    special = (SpecialColumn)DllDataToCSharp.BytesToStruct(byteValue, special.GetType());
                    Array.Clear(byteValue, 0, 1024);
                    XYZ basePoint;
                    // The special outline is turned into Revit curves with a base point and
                    // wrapped in an Aliens shape under the name that follows the normal names.
                    CurveArrArray tempCurs = DllDataToCSharp.SpecialToCurve(special, out basePoint);

                    string strName = name[i + column.normalcount];
                    Aliens alien = new Aliens(strName, 0, 0, tempCurs, basePoint);
                    // Special columns carry one ColumnParam at the origin with zero values and an
                    // empty name.
                    ModelParam.ColumnParam a = new ModelParam.ColumnParam(new XYZ(), 0, 0, 0, string.Empty);
                    ModelParam.ColumnParam[] columnParams = new[] { a };
                    double tempLevel = 0;
                    // Level data for special columns sits after the normal columns, at index
                    // normalcount + i.
                    Marshal.Copy(column.dLevel + (column.normalcount + i) * Marshal.SizeOf(tempLevel), byteValue, 0, Marshal.SizeOf(tempLevel));
                    tempLevel = (double)DllDataToCSharp.BytesToStruct(byteValue, tempLevel.GetType());
                    Array.Clear(byteValue, 0, 1024);
                    Marshal.Copy(column.nLevelType + (column.normalcount + i) * Marshal.SizeOf(0), byteValue, 0, Marshal.SizeOf(0));
                    int nLevelType = (int)DllDataToCSharp.BytesToStruct(byteValue, 0.GetType());
                    Array.Clear(byteValue, 0, 1024);
                    double fixLevel = 0;
                    // Same rule as for normal columns but without dividing by 1000; the result
                    // goes through mmToRevit instead. Example: tempLevel 3500, curLevel 3000 and
                    // type 1 give mmToRevit(500).
                    if (Math.Abs(curLevel - InvalidLevel) > 0.001)
                    {
                        if (nLevelType == 1)
                            fixLevel = (tempLevel - curLevel);//相对值
                        else if (nLevelType == 0)
                            fixLevel = tempLevel;//绝对值
                    }
                    ColumnsParam columnParam1 = new ColumnsParam(alien, strName, string.Empty, MathTool.mmToRevit(fixLevel), columnParams,
                      string.Empty);
                    columnsParams.Add(columnParam1);
                }
            }
            catch (Exception e)
            {
            }
            finally
            {
                // Frees the layer arrays and the column export in every case, including after a
                // swallowed exception.
                DllDataToCSharp.FreeJHStrAry4C(lineLayerArr);
                DllDataToCSharp.FreeJHStrAry4C(textLayerArr);
                ExchangeInterface.FreeColumn(ref column);
            }

            return columnsParams.ToArray();
        }
        /// <summary>
        /// Rounds each wall width to a whole number and replaces it with the first entry of
        /// preWidthList that SameValue matches with 1 as its second argument; with no match the
        /// rounded value is kept. Null slots are skipped. Example: a width of 199.6 rounds to 200
        /// and, if 200 is a preset, becomes that preset.
        /// </summary>
        private static void AdjustWallWidth(WallParam[] wallArray, List<double> preWidthList)
        {
            for (int i = 0; i < wallArray.Length; i++)
            {
                if (wallArray[i] == null)
                    continue;
                double val = wallArray[i]._Width.RoundTo(0);//取整
                for (int j = 0; j < preWidthList.Count; j++)
                {
                    double preVal = preWidthList[j];
                    if (val.SameValue(preVal, 1))
                    {
                        val = preVal;
                        // The first matching preset wins and later entries are not checked.
                        break;
                    }
                }
                wallArray[i]._Width = val;
            }
        }
        #endregion
    }
}
