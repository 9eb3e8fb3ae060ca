/*
 * Reads cable tray, duct, pipe, sprinkler and grid axis geometry out of a DWG drawing through
 * native ExchangeInterface calls and rebuilds it as managed parameter objects for building Revit
 * elements. Each overload that takes a Transform maps the user's picked Revit points back into
 * drawing space with the inverse transform, sets Z to 0, and then delegates to a core overload.
 * Each core method checks that the file exists and runs it through ConvertCadFile. It marshals the
 * layer names and points into native arrays, calls the native extractor with the DWG scale, and
 * reads each system's elements by index through GetValueFromPtr. The duct, pipe and grid methods
 * copy everything into managed objects before releasing the native result buffers in finally
 * blocks.
 */
namespace Sollanix.ModBIM.MEPModel.API.DllInterface
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Autodesk.Revit.DB;
    using Sollanix.ModBIM.MEPModel.API.ConfigData;
    using Sollanix.ModBIM.MEPModel.API.DataType;
    using Sollanix.ModBIM.MEPModel.API.ModelParam;

    /// <summary>
    /// 数据类型转换，包括：C#对cpp端的struct和参数转化为C#类型结构体，然后C#可以构建需要的revit实体
    /// </summary>
    public class CSharpToInstanceParam
    {
        /// <summary>
        /// 电缆桥架核心函数，从C++获取数据到C#,包含了坐标变换处理
        /// </summary>
        /// <param name="filePath"> 转换文件路径，后缀为.dwg  </param>
        /// <param name="lineLayer">  目标线图层数组，可以为空数组 </param>
        /// <param name="textLayer"> 目标文本图层数组，可以为空数组  </param>
        /// <param name="selPos"> 用户选取区域点坐标数组  </param>
        /// <param name="transCord"> dwg图纸整体旋转矩阵(经过内部处理旋转等操作)  </param>
        /// <returns> C#返回的电缆桥架结构体  </returns>
        public static CableTraySystem[] GetDianLanSystemData(string filePath, string[] lineLayer, string[] textLayer, XYZ[] selPos, ref Autodesk.Revit.DB.Transform transCord)
        {
            // 矩阵求逆操作, 得到原dwg图纸上的位置坐标.如果有旋转变换，则变换坐标到原dwg图纸讨论
            var transRevert = transCord.Inverse;

            // 保存原图纸中的位置坐标list
            var realPos = new List<XYZ>();
            // If transRevert is null, no points are added, so the core overload receives an empty
            // selection array rather than the untransformed picks.
            if (transRevert != null)
            {
                for (var i = 0; i < selPos.GetLength(0); i++)
                {
                    var pos = transRevert.OfPoint(selPos[i]);
                    // Only the plan position is kept; for example, with a 90° counterclockwise
                    // rotation about Z, a pick at (10,5,3) maps through the inverse to (5,-10,3)
                    // and is stored as (5,-10,0).
                    var temp = new XYZ(pos.X, pos.Y, 0);
                    realPos.Add(temp);
                }
            }

            // Passes drawing-space points to the core overload; its null result for a missing file
            // or a failed native call passes straight through to the caller.
            return GetDianLanSystemData(filePath, lineLayer, textLayer, realPos.ToArray());
        }

        /// <summary>
        /// 电缆桥架核心函数，从C++获取数据到C#
        /// </summary>
        /// <param name="filePath"> 转换文件路径，后缀为.dwg  </param>
        /// <param name="lineLayer">  目标线图层数组，可以为空数组 </param>
        /// <param name="textLayer"> 目标文本图层数组，可以为空数组  </param>
        /// <param name="selPos"> 用户选取区域点坐标数组 </param>
        /// <returns> C#返回的电缆桥架结构体 </returns>
        public static CableTraySystem[] GetDianLanSystemData(string filePath, string[] lineLayer, string[] textLayer, XYZ[] selPos)
        {
            // A missing file shows a notice through ShowNoFileInfo and returns null before any
            // native arrays are built.
            if (!System.IO.File.Exists(filePath))
            {
                DllDataToCSharp.ShowNoFileInfo();
                return null;
            }
            // The path is replaced by the ConvertCadFile result, and every later native call uses
            // the converted path, not the caller's.
            filePath = DllDataToCSharp.ConvertCadFile(filePath);
            // The layer names and selection points are wrapped into native array structs that go
            // directly into the GetDianLanData call.
            var lineLayerChar = DllDataToCSharp.NewJHStrAry4C(lineLayer);
            var textLayerChar = DllDataToCSharp.NewJHStrAry4C(textLayer);
            var selPosP = DllDataToCSharp.NewJHPointAry4C(selPos);
            var data = new DianLanSystemExport();
            // The cable tray settings (isDan flag, merge length, default height, width list) are
            // read from the config singleton at call time, so changing the config affects the next
            // extraction.
            var config = CableTransConfig.Intance();
            var isDan = config.isDan;
            var maxLen = config.maxLen;
            var defHeight = config.defHeight;
            var widthArray = DllDataToCSharp.ListToWidthArray(config.listWidth);
            // GetDianLanData fills data by ref and reports success; on false the method skips the
            // conversion and returns null.
            if (ExchangeInterface.GetDianLanData(filePath, lineLayerChar, textLayerChar, selPosP, maxLen, isDan, defHeight, widthArray, ref data, Utils.InstanceBuilder.GetDwgScale()))
            {
                // One CableTraySystem is built per native system; a systemNum of 0 yields an empty
                // array, not null.
                var dan = new CableTraySystem[data.systemNum];
                for (var i = 0; i < data.systemNum; i++)
                {
                    var instance = new DianLanExport();
                    // Reads the i-th system record out of the native FG array into a managed
                    // DianLanExport.
                    DllDataToCSharp.GetValueFromPtr(data.FG, i, 512, out instance);
                    var allLinkList = new List<List<int>>();
                    // Each native IntListArray becomes a List<int>, and the lists are appended in
                    // the order they are read; the count is also passed separately to the system
                    // constructor.
                    for (var j = 0; j < instance.linkListCount; j++)
                    {
                        var intArray = new IntListArray();
                        DllDataToCSharp.GetValueFromPtr(instance.allLinkList, j, 512, out intArray);
                        allLinkList.Add(DllDataToCSharp.IntListArrayToList(intArray));
                    }

                    // startPt, endPt, width, height and fenguanSign are parallel native arrays,
                    // all indexed by the same j, giving one InstanceParam per tray segment.
                    var instBdry = new InstanceParam[instance.DianLanNum];

                    for (var j = 0; j < instance.DianLanNum; j++)
                    {
                        var start = new pointExport();
                        DllDataToCSharp.GetValueFromPtr(instance.startPt, j, 512, out start);
                        var startPos = DllDataToCSharp.ConvertToXYZ(start);

                        var end = new pointExport();
                        DllDataToCSharp.GetValueFromPtr(instance.endPt, j, 512, out end);
                        var endPos = DllDataToCSharp.ConvertToXYZ(end);

                        double width = 0;
                        DllDataToCSharp.GetValueFromPtr(instance.width, j, 512, out width);
                        double height = 0;
                        DllDataToCSharp.GetValueFromPtr(instance.height, j, 512, out height);
                        var sign = 0;
                        DllDataToCSharp.GetValueFromPtr(instance.fenguanSign, j, 512, out sign);

                        // For cable trays the fifth and last InstanceParam arguments are fixed at
                        // 0, whereas the duct reader puts nDuctType in the last slot.
                        instBdry[j] = new InstanceParam(startPos, endPos, width, height, 0, sign, 0);
                    }

                    // FormatInstance runs on the whole segment array only after every entry is
                    // filled, and before the array is handed to the system.
                    DllDataToCSharp.FormatInstance(instBdry);
                    // Cable tray systems are built with empty name strings; no system name is read
                    // from the native record here.
                    dan[i] = new CableTraySystem(string.Empty, string.Empty, 0, instBdry, allLinkList, instance.linkListCount);
                }

                return dan;
            }

            return null;
        }

        /// <summary>
        /// 风管从C++获取结构体到C#数据,包含矩阵变换
        /// </summary>
        /// <param name="filePath">转换文件路径，后缀为.dwg  </param>
        /// <param name="fengLayer"> 目标线图层数组，可以为空数组 </param>
        /// <param name="midLineLayer">目标图层轴线数组,可以为空数组  </param>
        /// <param name="textLayer"> 目标文本图层数组，可以为空数组 </param>
        /// <param name="selPos"> 用户选取区域点坐标数组  </param>
        /// <param name="transCord"> dwg图纸整体旋转矩阵(经过内部处理旋转等操作) </param>
        /// <returns> C#返回的风管结构体  </returns>
        public static DuctSystem[] GetFengGuanData(string filePath, string[] fengLayer, string[] midLineLayer, string[] textLayer, XYZ[] selPos, ref Autodesk.Revit.DB.Transform transCord)
        {
            // 矩阵求逆操作, 得到原dwg图纸上的位置坐标.如果有旋转变换，则变换坐标到原dwg图纸讨论
            var transRevert = transCord.Inverse;

            // 保存原图纸中的位置坐标list
            var realPos = new List<XYZ>();
            // If transRevert is null, no points are added, so the duct core overload receives an
            // empty selection array.
            if (transRevert != null)
            {
                for (var i = 0; i < selPos.GetLength(0); i++)
                {
                    var pos = transRevert.OfPoint(selPos[i]);
                    var temp = new XYZ(pos.X, pos.Y, 0);
                    realPos.Add(temp);
                }
            }

            // Delegates with the drawing-space points; a null result from the core overload is
            // returned unchanged.
            return GetFengGuanData(filePath, fengLayer, midLineLayer, textLayer, realPos.ToArray());
        }

        /// <summary>
        /// 风管核心函数，从CAD图纸获取风管结构体数据
        /// </summary>
        /// <param name="filePath"> 转换文件路径，后缀为.dwg  </param>
        /// <param name="fengLayer"> 目标线图层数组，可以为空数组  </param>
        /// <param name="midLineLayer"> 目标图层轴线数组,可以为空数组  </param>
        /// <param name="textLayer"> 目标文本图层数组，可以为空数组  </param>
        /// <param name="selPos"> 用户选取区域点坐标数组  </param>
        /// <returns> C#返回的风管结构体  </returns>
        public static DuctSystem[] GetFengGuanData(string filePath, string[] fengLayer, string[] midLineLayer, string[] textLayer, XYZ[] selPos)
        {
            // 判断是否存在文件
            if (!System.IO.File.Exists(filePath))
            {
                // A missing file shows the shared notice and returns null without calling into the
                // native layer.
                DllDataToCSharp.ShowNoFileInfo();
                return null;
            }

            filePath = DllDataToCSharp.ConvertCadFile(filePath);

            // Ducts use DuctTransConfig rather than the cable tray config, and no isDan value is
            // passed to the native duct call.
            var config = DuctTransConfig.Intance();

            var maxLen = config.maxLen;
            var defHeight = config.defHeight;
            var fengLayerChar = DllDataToCSharp.NewJHStrAry4C(fengLayer);
            var midLineLayerChar = DllDataToCSharp.NewJHStrAry4C(midLineLayer);
            var textLayerChar = DllDataToCSharp.NewJHStrAry4C(textLayer);
            var selPosP = DllDataToCSharp.NewJHPointAry4C(selPos);
            var widthArray = DllDataToCSharp.ListToWidthArray(config.listWidth);
            var data = new FengGuanSystemExport();
            // Returns null when the native call reports failure; on success the result buffers are
            // read inside the try below.
            if (ExchangeInterface.GetFengGuanData(filePath, fengLayerChar, midLineLayerChar, textLayerChar, selPosP, maxLen, defHeight, widthArray, ref data, Utils.InstanceBuilder.GetDwgScale()))
            {
                // The finally block releases the native duct data after the managed array is
                // complete, and also when a read throws, so nothing returned may point into native
                // memory.
                try
                {
                    var FengGuan = new DuctSystem[data.systemNum];
                    for (var i = 0; i < data.systemNum; i++)
                    {
                        var instance = new FengGuanExport();
                        // Reads the i-th duct system record from the native FG array.
                        DllDataToCSharp.GetValueFromPtr(data.FG, i, 512, out instance);
                        var instBdry = new InstanceParam[instance.FengGuanNum];

                        // 对风管生成风管的连接表
                        var allLinkList = new List<List<int>>();
                        // Builds the connection table for this system, with one List<int> per
                        // native IntListArray.
                        for (var j = 0; j < instance.linkListCount; j++)
                        {
                            var intArray = new IntListArray();
                            DllDataToCSharp.GetValueFromPtr(instance.allLinkList, j, 512, out intArray);
                            allLinkList.Add(DllDataToCSharp.IntListArrayToList(intArray));
                        }

                        // PtrToStringAnsi copies the ANSI string into a managed string, so the
                        // name remains valid after FreeFengGuan; a zero pointer gives null.
                        var systemName = Marshal.PtrToStringAnsi(instance.systemName);

                        // Each duct segment is read from the same parallel arrays as a cable tray,
                        // plus nDuctType.
                        for (var j = 0; j < instance.FengGuanNum; j++)
                        {
                            var start = new pointExport();
                            DllDataToCSharp.GetValueFromPtr(instance.startPt, j, 512, out start);
                            var startPos = DllDataToCSharp.ConvertToXYZ(start);

                            var end = new pointExport();
                            DllDataToCSharp.GetValueFromPtr(instance.endPt, j, 512, out end);
                            var endPos = DllDataToCSharp.ConvertToXYZ(end);

                            double width = 0;
                            DllDataToCSharp.GetValueFromPtr(instance.width, j, 512, out width);
                            double height = 0;
                            DllDataToCSharp.GetValueFromPtr(instance.height, j, 512, out height);
                            var sign = 0;
                            DllDataToCSharp.GetValueFromPtr(instance.fenguanSign, j, 512, out sign);
                            var nDuctType = 0;
                            // The per-segment duct type goes into the last InstanceParam argument,
                            // where cable trays pass 0.
                            DllDataToCSharp.GetValueFromPtr(instance.nDuctType, j, 512, out nDuctType);
                            instBdry[j] = new InstanceParam(startPos, endPos, width, height, 0, sign, nDuctType);
                        }

                        // Segments are normalised by FormatInstance before the system is built, in
                        // the same way as for cable trays.
                        DllDataToCSharp.FormatInstance(instBdry);
                        // Unlike cable tray systems, each DuctSystem carries the name read from
                        // native memory.
                        FengGuan[i] = new DuctSystem(systemName, string.Empty, string.Empty, 0, instBdry, allLinkList, instance.linkListCount);
                    }

                    return FengGuan;
                }
                finally
                {
                    // Releases the native duct result once the managed array has been built or a
                    // read has failed.
                    ExchangeInterface.FreeFengGuan(ref data);
                }
            }

            return null;
        }

        /// <summary>
        /// 管道从C++获取结构体到C#数据,包含矩阵变换
        /// </summary>
        /// <param name="filePath"> 转换文件路径，后缀为.dwg </param>
        /// <param name="hengLayer"> 目标线图层数组  </param>
        /// <param name="textLayer"> 目标文本图层数组   </param>
        /// <param name="selPos"> 用户选取区域点坐标数组    </param>
        /// <param name="maxMergeLen"> 最大合并长度 </param>
        /// <param name="huSepLength"> 互成角度线合并处理 </param>
        /// <param name="transCord"> dwg图纸整体旋转矩阵(经过内部处理旋转等操作) </param>
        /// <returns> c#返回的管道结构体 </returns>
        public static PipeSystem[] GetPipeSystemData(string filePath, string[] hengLayer, string[] textLayer, XYZ[] selPos, int maxMergeLen, double huSepLength, ref Autodesk.Revit.DB.Transform transCord)
        {
            // 矩阵求逆操作, 得到原dwg图纸上的位置坐标.如果有旋转变换，则变换坐标到原dwg图纸讨论
            var transRevert = transCord.Inverse;

            // 保存原图纸中的位置坐标list
            var realPos = new List<XYZ>();
            // If transRevert is null, the pipe core overload receives an empty selection array.
            if (transRevert != null)
            {
                for (var i = 0; i < selPos.GetLength(0); i++)
                {
                    var pos = transRevert.OfPoint(selPos[i]);
                    var temp = new XYZ(pos.X, pos.Y, 0);
                    realPos.Add(temp);
                }
            }

            // This overload hands off to GetHengGuanData, passing maxMergeLen and huSepLength
            // through unchanged.
            return GetHengGuanData(filePath, hengLayer, textLayer, realPos.ToArray(), maxMergeLen, huSepLength);
        }

        /// <summary>
        /// 管道核心函数，从CAD图纸获取管道结构体数据
        /// </summary>
        /// <param name="filePath"> 转换文件路径，后缀为.dwg </param>
        /// <param name="hengLayer"> 目标线图层数组  </param>
        /// <param name="textLayer"> 目标文本图层数组   </param>
        /// <param name="selPos"> 用户选取区域点坐标数组    </param>
        /// <param name="maxMergeLen"> 最大合并长度 </param>
        /// <param name="huSepLength"> 互成角度线合并处理 </param>
        /// <returns> C#返回的管道结构体 </returns>
        public static PipeSystem[] GetHengGuanData(string filePath, string[] hengLayer, string[] textLayer, XYZ[] selPos, int maxMergeLen, double huSepLength)
        {
            // 判断是否存在文件
            if (!System.IO.File.Exists(filePath))
            {
                // A missing file shows the shared notice and returns null.
                DllDataToCSharp.ShowNoFileInfo();
                return null;
            }

            filePath = DllDataToCSharp.ConvertCadFile(filePath);

            var hengLayerChar = DllDataToCSharp.NewJHStrAry4C(hengLayer);
            var textLayerChar = DllDataToCSharp.NewJHStrAry4C(textLayer);
            var selPosP = DllDataToCSharp.NewJHPointAry4C(selPos);

            var data = new PipeSystemExport();
            // The pipe extractor takes its merge settings from the caller's arguments rather than
            // from a config singleton.
            if (ExchangeInterface.GetPipeTransformData(filePath, hengLayerChar, textLayerChar, selPosP, maxMergeLen, huSepLength, ref data, Utils.InstanceBuilder.GetDwgScale()))
            {
                // FreePipe in the finally block releases the native pipe data after copying,
                // whether the loop finishes or throws.
                try
                {
                    var pipeSystemArray = new PipeSystem[data.systemNum];

                    for (var i = 0; i < data.systemNum; i++)
                    {
                        var pipeSys = new PipeSystemData();
                        // Reads the i-th pipe system record from the native pipedata array.
                        DllDataToCSharp.GetValueFromPtr(data.pipedata, i, 512, out pipeSys);

                        var allLinkList = new List<List<int>>();

                        // 对管道生成管道的连接表
                        for (var j = 0; j < pipeSys.linkListCount; j++)
                        {
                            var intArray = new IntListArray();
                            DllDataToCSharp.GetValueFromPtr(pipeSys.allLinkList, j, 512, out intArray);
                            allLinkList.Add(DllDataToCSharp.IntListArrayToList(intArray));
                        }

                        // Copies the native system name into managed memory before FreePipe runs.
                        var systemName = Marshal.PtrToStringAnsi(pipeSys.systemName);

                        // 都转化为Curve
                        var pipeArray = new PipeInstanceParam[pipeSys.pipeCount];
                        // Slots whose line cannot be converted stay null, so pipeArray may contain
                        // null entries that consumers must handle.
                        for (var j = 0; j < pipeSys.pipeCount; j++)
                        {
                            var pipLine = new lineExport();
                            DllDataToCSharp.GetValueFromPtr(pipeSys.pipeLine, j, 512, out pipLine);
                            Autodesk.Revit.DB.Line line = DllDataToCSharp.ConvertToLine(pipLine);
                            // ConvertToLine can return null here; only a non-null line reads the
                            // diameter and sign for index j.
                            if (line != null)
                            {
                                int guanJing = 0;
                                int pipeSign = 0;
                                DllDataToCSharp.GetValueFromPtr(pipeSys.guanJing, j, 512, out guanJing);
                                DllDataToCSharp.GetValueFromPtr(pipeSys.pipeSign, j, 512, out pipeSign);
                                // The endpoints come from the constructed Revit Line rather than
                                // the raw exported points.
                                pipeArray[j] = new PipeInstanceParam(line.GetEndPoint(0), line.GetEndPoint(1), guanJing, pipeSign);
                            }
                        }

                        // The system name is passed for both of the first two string arguments of
                        // PipeSystem.
                        pipeSystemArray[i] = new PipeSystem(systemName, systemName, string.Empty, 0, 0, pipeArray, allLinkList);
                    }

                    return pipeSystemArray;
                }
                finally
                {
                    // Releases the native pipe result after the managed copies exist.
                    ExchangeInterface.FreePipe(ref data);
                }
            }

            return null;
        }

        /// <summary>
        /// 喷淋喷头main
        /// </summary>
        /// <param name="filePath"> 文件路径  </param>
        /// <param name="lineLayer"> 轴网线图层  </param>
        /// <param name="circLayer"> 喷淋圆图层  </param>
        /// <param name="textLayer"> 名字图层  </param>
        /// <param name="sysNames"> 系统命名  </param>
        /// <param name="selPos"> 系统主管范围(范围以sysNames为分割)  </param>
        /// <param name="dangerLevelConfigData"> 设置计算管径  </param>
        /// <param name="mainPipeMaxMergeLen"> 系统主管打断  </param>
        /// <param name="maxMergeLen"> 合并线容差  </param>
        /// <param name="huSepLength"> 互成角度线合并处理  </param>
        /// <param name="nPenTouDim"> 喷头的外径尺寸  </param>
        /// <param name="isDouble"> 是否双排喷  </param>
        /// <param name="isUpAndDownSpread"> 是否双向喷淋  </param>
        /// <param name="pentouCrossType"> 是否选择修正交点为喷头 </param>
        /// <param name="nPentouNum"> 统计喷头数量 </param>
        /// <returns> 管路系统内容数组 </returns>
        public static SprinklerSystem[] GetPenLinData(string filePath, string[] lineLayer, string[] circLayer, string[] textLayer, string[] sysNames, XYZ[] selPos, Dictionary<int, int> dangerLevelConfigData, int mainPipeMaxMergeLen, int maxMergeLen, double huSepLength, int nPenTouDim, bool isDouble, bool isUpAndDownSpread, int pentouCrossType, ref int nPentouNum)
        {
            if (!System.IO.File.Exists(filePath))
            {
                // A missing file shows the shared notice and returns null.
                DllDataToCSharp.ShowNoFileInfo();
                return null;
            }
            filePath = DllDataToCSharp.ConvertCadFile(filePath);

            // Requires at least one line layer, one circle layer and two selection points; the
            // naming loop below starts at selPos[1], so one point alone could never name a system.
            if (lineLayer.GetLength(0) == 0 || circLayer.GetLength(0) == 0 || selPos.GetLength(0) < 2)
            {
                return null;
            }

            var lineLayerChar = DllDataToCSharp.NewJHStrAry4C(lineLayer);
            var circLayerChar = DllDataToCSharp.NewJHStrAry4C(circLayer);
            var textLayerChar = DllDataToCSharp.NewJHStrAry4C(textLayer);
            var selPosP = DllDataToCSharp.NewJHPointAry4C(selPos);
            var data = new PenLinSystemExport();
            // Unlike the other readers, this returns early on native failure, and the try that
            // follows covers only the conversion.
            if (!ExchangeInterface.GetPenLinData(filePath, lineLayerChar, circLayerChar, textLayerChar, selPosP, mainPipeMaxMergeLen, maxMergeLen, huSepLength, false, ref data, pentouCrossType, nPenTouDim, Utils.InstanceBuilder.GetDwgScale()))
            {
                return null;
            }

            // Any exception during conversion shows its message in a WinForms MessageBox and makes
            // the whole call return null.
            try
            {
                var sprinklerSystems = new SprinklerSystem[data.systemNum];
                for (var i = 0; i < data.systemNum; i++)
                {
                    var instance = new PenLinExport();
                    DllDataToCSharp.GetValueFromPtr(data.pipeSystem, i, 512, out instance);

                    // 以系统起点匹配系统主管范围，得到系统命名
                    var startPt = new pointExport();
                    // Only element 0 of the native startPoint array is read and used as the
                    // system's starting point.
                    DllDataToCSharp.GetValueFromPtr(instance.startPoint, 0, 512, out startPt);
                    var startPos = DllDataToCSharp.ConvertToXYZ(startPt);
                    var sysIndex = -1;
                    // Matching starts at selPos[1], and the first point within 0.1 mm (converted
                    // to Revit units) wins; for example, a start matching selPos[3] gives sysIndex
                    // 3 and the name sysNames[2].
                    for (var k = 1; k < selPos.Length; k++)
                    {
                        if (startPos.DistanceTo(selPos[k]) < Sollanix.QUAMEVIK.ToolKit.Revit.MathTool.mmToRevit(0.1))
                        {
                            sysIndex = k;
                            break;
                        }
                    }

                    // If no selection point matches, the system keeps an empty name.
                    var systemName = string.Empty;
                    if (sysIndex >= 1)
                    {
                        // sysNames[k-1] pairs with selPos[k], so sysNames needs at least
                        // selPos.Length-1 entries; a shorter array throws, and the catch then
                        // returns null.
                        systemName = sysNames[sysIndex - 1];
                    }

                    // 都转化为Curve
                    var pipeArray = new PipeInstanceParam[instance.pipeCount];
                    for (var j = 0; j < instance.pipeCount; j++)
                    {
                        var pipLine = new lineExport();
                        DllDataToCSharp.GetValueFromPtr(instance.pipeLine, j, 512, out pipLine);
                        Autodesk.Revit.DB.Line line = DllDataToCSharp.ConvertToLine(pipLine);
                        if (line != null)
                        {
                            int guanJing = 0;
                            DllDataToCSharp.GetValueFromPtr(instance.guanJing, j, 512, out guanJing);
                            // A diameter of 0 from the native side is replaced with one computed
                            // from the number of sprinkler circles on that segment through
                            // dangerLevelConfigData.
                            if (guanJing == 0)
                            {
                                int circleNum = 0;
                                DllDataToCSharp.GetValueFromPtr(instance.circleNum, j, 512, out circleNum);
                                // The non-short-circuit & on two bools means both flags must be
                                // true; for example, 3 circles then become 6 before GetGuanJing.
                                if (isDouble & isUpAndDownSpread)
                                {
                                    circleNum *= 2;
                                }

                                guanJing = DllDataToCSharp.GetGuanJing(dangerLevelConfigData, circleNum);
                            }

                            // Sprinkler pipes always get a pipe sign of -1, whereas general pipes
                            // use the native pipeSign value.
                            pipeArray[j] = new PipeInstanceParam(line.GetEndPoint(0), line.GetEndPoint(1), guanJing, -1);
                        }
                        else
                        {
                            // Segments without a valid line are stored explicitly as null, so the
                            // array length still equals pipeCount.
                            pipeArray[j] = null;
                        }
                    }

                    // 交点
                    var crossArray = new MyXYZ[instance.crossCount];
                    // Each intersection point is paired with its crossNum value in a MyXYZ.
                    for (var j = 0; j < instance.crossCount; j++)
                    {
                        var cross = new pointExport();
                        DllDataToCSharp.GetValueFromPtr(instance.cross, j, 512, out cross);
                        var crossPos = DllDataToCSharp.ConvertToXYZ(cross);
                        var crossNum = 0;
                        DllDataToCSharp.GetValueFromPtr(instance.crossNum, j, 512, out crossNum);
                        crossArray[j] = new MyXYZ(crossPos, crossNum);
                    }

                    // 喷头
                    var penTouArray = new XYZ[instance.penTouCount];
                    // Sprinkler head positions are converted one by one into Revit XYZ points.
                    for (var j = 0; j < instance.penTouCount; j++)
                    {
                        var penTou = new pointExport();
                        DllDataToCSharp.GetValueFromPtr(instance.penTou, j, 512, out penTou);
                        penTouArray[j] = DllDataToCSharp.ConvertToXYZ(penTou);
                    }

                    // The count is added to the caller's value and never reset; for example, a
                    // starting value of 5 with systems holding 4 and 6 heads ends at 15.
                    nPentouNum = nPentouNum + penTouArray.Length;
                    // The system name found by start-point matching is the only name passed; the
                    // other string arguments are empty.
                    sprinklerSystems[i] = new SprinklerSystem(systemName, string.Empty, string.Empty, 0, pipeArray, crossArray, string.Empty, 0, string.Empty, 0, penTouArray);
                }

                return sprinklerSystems;
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
                return null;
            }
        }

        /// <summary>
        /// 喷淋喷头main 增加方向性
        /// </summary>
        /// <param name="filePath"> 文件路径  </param>
        /// <param name="lineLayer"> 轴网线图层  </param>
        /// <param name="circLayer"> 喷淋圆图层  </param>
        /// <param name="textLayer"> 名字图层  </param>
        /// <param name="sysNames"> 系统命名  </param>
        /// <param name="selPos"> 系统主管范围(范围以sysNames为分割)  </param>
        /// <param name="dangerLevelConfigData"> 设置计算管径  </param>
        /// <param name="mainPipeMaxMergeLen"> 系统主管打断  </param>
        /// <param name="maxMergeLen"> 合并线容差  </param>
        /// <param name="huSepLength"> 互成角度线合并处理  </param>
        /// <param name="dangerLevel"> 火灾危险等级 </param>
        /// <param name="pentouCrossType"> 是否选择修正交点为喷头 </param>
        /// <param name="nPenTouDim"> 喷头的外径尺寸 </param>
        /// <param name="isDoubleSpread"> 是否双排喷  </param>
        /// <param name="isUpAndDownSpread"> 是否双向喷淋  </param>
        /// <param name="transCord"> 图纸变换矩阵 </param>
        /// <param name="nPentouNum"> 统计喷头数量 </param>
        /// <returns> 管路系统内容数组 </returns>
        public static SprinklerSystem[] GetSprPipesAndSprsData(string filePath, string[] lineLayer, string[] circLayer, string[] textLayer, string[] sysNames, XYZ[] selPos, Dictionary<int, int> dangerLevelConfigData, int mainPipeMaxMergeLen, int maxMergeLen, double huSepLength, int dangerLevel, int pentouCrossType, int nPenTouDim, bool isDoubleSpread, bool isUpAndDownSpread, ref Autodesk.Revit.DB.Transform transCord, ref int nPentouNum)
        {
            // 矩阵求逆操作, 得到原dwg图纸上的位置坐标.如果有旋转变换，则变换坐标到原dwg图纸讨论
            var transRevert = transCord.Inverse;

            // 保存原图纸中的位置坐标
            if (transRevert != null)
            {
                // Unlike the other transform overloads, this one writes the drawing-space points
                // back into the caller's selPos array, so the caller sees the converted values
                // afterwards.
                for (var i = 0; i < selPos.GetLength(0); i++)
                {
                    var pos = transRevert.OfPoint(selPos[i]);
                    var temp = new XYZ(pos.X, pos.Y, 0);
                    selPos[i] = temp;
                }
            }

            // isDoubleSpread is passed as GetPenLinData's isDouble, and nPentouNum is forwarded by
            // ref so the head count reaches the caller.
            return GetPenLinData(filePath, lineLayer, circLayer, textLayer, sysNames, selPos, dangerLevelConfigData, mainPipeMaxMergeLen, maxMergeLen, huSepLength, nPenTouDim, isDoubleSpread, isUpAndDownSpread, pentouCrossType, ref nPentouNum);
        }

        /// <summary>
        /// 给定主轴线图层，文本图层,获取轴网数据表
        /// </summary>
        /// <param name="filePath"> 文件名 </param>
        /// <param name="axisLayer"> 主轴线图层 </param>
        /// <param name="textLayer"> 文本图层 </param>
        /// <returns> 网格对象表 </returns>
        public static GridParam[] GetGridData(string filePath, string[] axisLayer, string[] textLayer)
        {
            if (!System.IO.File.Exists(filePath))
            {
                // The grid reader reports a missing file with its own DevExpress message box
                // instead of ShowNoFileInfo, then returns null.
                DevExpress.Xpf.Core.DXMessageBox.Show("没有文件，无法生成" + "\n" + "请重新开始", "结果", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                return null;
            }

            filePath = DllDataToCSharp.ConvertCadFile(filePath);

            // An empty axis layer list or text layer list returns an empty array rather than null,
            // after the file has already been converted.
            if (axisLayer.GetLength(0) == 0 || textLayer.GetLength(0) == 0)
            {
                return new GridParam[0];
            }

            var axisLayerChar = DllDataToCSharp.NewJHStrAry4C(axisLayer);
            var textLayerChar = DllDataToCSharp.NewJHStrAry4C(textLayer);
            // Both result pointers start at zero before GetAxisData fills the struct by ref.
            var data = new AxisExport { Arcs = (IntPtr)0, Lines = (IntPtr)0 };
            ExchangeInterface.GetAxisData(filePath, axisLayerChar, textLayerChar, ref data, Utils.InstanceBuilder.GetDwgScale());

            // The names are ordered with the lines first and the arcs after them, matching the
            // indexing of parArray below.
            var nameVec = DllDataToCSharp.JHStrAry4CToString(data.Names);

            // Lines fill the first slots and arcs follow; for example, 3 lines and 2 arcs give
            // lines at 0–2 and arcs at 3–4, named by nameVec[3] and nameVec[4].
            var parArray = new GridParam[data.LineCount + data.arcCount];
            try
            {
                // A single byte buffer is reused as scratch space; each native struct is copied
                // into it and then rebuilt as a managed struct by BytesToStruct.
                var ptr = new byte[512];

                // 轴线直线部分
                for (var i = 0; i < data.LineCount; i++)
                {
                    var ex = new lineExport();
                    // Element i of the contiguous native line array starts i times the marshalled
                    // struct size past data.Lines.
                    Marshal.Copy((IntPtr)data.Lines + (i * Marshal.SizeOf(ex)), ptr, 0, Marshal.SizeOf(ex));
                    ex = (lineExport)DllDataToCSharp.BytesToStruct(ptr, ex.GetType());
                    var line = DllDataToCSharp.ConvertToLine(ex);
                    // A straight axis becomes a one-curve list, and every grid gets a planeNum of
                    // 0.
                    var geomLine = new List<Curve> { line };
                    Array.Clear(ptr, 0, 512);
                    var planeNum = 0;
                    var netTemp = new GridParam(geomLine, nameVec[i], planeNum);
                    parArray[i] = netTemp;
                    Array.Clear(ptr, 0, 512);
                }

                // 轴线弧部分
                for (var i = 0; i < data.arcCount; i++)
                {
                    var ex = new JHArcAry4C();
                    // Arc records are read with the same offset arithmetic, but using the size of
                    // JHArcAry4C.
                    Marshal.Copy((IntPtr)data.Arcs + (i * Marshal.SizeOf(ex)), ptr, 0, Marshal.SizeOf(ex));
                    ex = (JHArcAry4C)DllDataToCSharp.BytesToStruct(ptr, ex.GetType());
                    // Each arc record expands into a list of curves that forms one grid.
                    var geomArc = DllDataToCSharp.JHArcAryToList(ex);
                    Array.Clear(ptr, 0, 512);
                    var planeNum = 0;
                    var netTemp = new GridParam(geomArc, nameVec[i + data.LineCount], planeNum);
                    parArray[i + data.LineCount] = netTemp;
                    Array.Clear(ptr, 0, 512);
                }
            }
            finally
            {
                // The finally block frees the two layer-name arrays and the native axis data once
                // copying ends or fails.
                DllDataToCSharp.FreeJHStrAry4C(axisLayerChar);
                DllDataToCSharp.FreeJHStrAry4C(textLayerChar);
                ExchangeInterface.FreeAxis(ref data);
            }

            return parArray;
        }
    }
}
