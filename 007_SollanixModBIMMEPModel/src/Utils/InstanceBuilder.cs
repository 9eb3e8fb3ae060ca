/*
 * Exposes static entry points that check a system or grid parameter object and hand it to a
 * modeling class, passing back that class's integer result. A missing object or missing required
 * field returns 0 before any modeler is created. The class also holds static DWG state that every
 * caller shares. GetDwgScale reads the import instance from that state, so it must be assigned
 * before the call; otherwise the scale stays at 1. The other methods pass their work to family and
 * geometry helpers unchanged.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Plumbing;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.API.Modeling;

using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.Utils;
using Autodesk.Revit.UI;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    /// <summary>
    /// 族构造入口
    /// </summary>
    public class InstanceBuilder
    {
        #region 变量

        /// <summary>
        /// 匹配的dwg文件路径
        /// </summary>
        public static string _DwgFullPath = null;

        /// <summary>
        /// 生成的图纸在本地
        /// </summary>
        public static ImportInstance _DwgImportInstance = null;

        /// <summary>
        /// 匹配的dwg的坐标系
        /// </summary>
        public static Transform _DwgTrans = null;

        /// <summary>
        /// 每个文件的绝对路径 和缩放比例 放在一起
        /// </summary>
        public static List<string> _linkedDwgFiles = new List<string>();

        /// <summary>
        /// revit版本信息
        /// </summary>
        public static string _RevitVersionInfo;

        #endregion

        #region Methods 设计系统

        /// <summary>
        /// 创建桥架系统  调
        /// </summary>
        /// <param name="document"></param>
        /// <param name="cableTraySystem"></param>
        /// <param name="iProgress"></param>
        /// <returns></returns>
        public static int JdCreateCableTraySystem(global::Autodesk.Revit.DB.Document document, API.ModelParam.CableTraySystem cableTraySystem, IProgress<int> iProgress)
        {
            // A null system returns 0. A caller can't tell this apart from a modeler that itself
            // returns 0.
            if (cableTraySystem == null)
            {
                return 0;
            }
            // The modeler needs the instance parameter, so a missing one stops the call here
            // before any modeler is built.
            if (cableTraySystem._MyCableTrayInstanceParam == null)
            {
                return 0;
            }
            // A new modeler is made on each call, and its StartGengrate result is returned as is.
            API.Modeling.CableModeling cableModeling = new API.Modeling.CableModeling();
            return cableModeling.StartGengrate(document, cableTraySystem, iProgress);
        }

        /// <summary>
        /// 创建风管系统 调
        /// </summary>
        /// <param name="document"></param>
        /// <param name="ductSystem"></param>
        /// <param name="iProgress"></param>
        /// <returns></returns>
        public static int JdCreateDuctSystem(global::Autodesk.Revit.DB.Document document, API.ModelParam.DuctSystem ductSystem, IProgress<int> iProgress)
        {
            // The same guards as the cable tray path: a null system or a null instance parameter
            // returns 0.
            if (ductSystem == null)
            {
                return 0;
            }
            if (ductSystem._MyDuctInstanceParam == null)
            {
                return 0;
            }
            API.Modeling.DuctModeling ductModeling = new API.Modeling.DuctModeling();
            return ductModeling.StartGengrate(document, ductSystem, iProgress);
        }

        /// <summary>
        /// 创建喷淋主管系统 调
        /// </summary>
        /// <param name="document"></param>
        /// <param name="sprinklerSystem"></param>
        /// <param name="iProgress"></param>
        /// <returns></returns>
        public static int JdCreateSpraySystem(global::Autodesk.Revit.DB.Document document, API.ModelParam.SprinklerSystem sprinklerSystem,
            int VerPipeDia, int count, int sprtype, bool bIsOnlyMainSprPipe, int mainPipeDim, double nFittingDist, IProgress<int> iProgress)
        {
            // A null sprinkler system returns 0 before any of the numeric options are looked at.
            if (sprinklerSystem == null)
            {
                return 0;
            }
            // Only the pipe instance parameter is checked here. The diameter, count, type and
            // distance values go on without any range check.
            if (sprinklerSystem._MyPipeInstanceParam == null)
            {
                return 0;
            }
            API.Modeling.SprPipeModeling sprPipeModeling = new API.Modeling.SprPipeModeling();
            // The extra arguments go to the modeler in the order they were received, so their
            // order in both signatures must stay the same.
            return sprPipeModeling.StartGengrate(document, sprinklerSystem,
                VerPipeDia,count, sprtype, bIsOnlyMainSprPipe, mainPipeDim, nFittingDist, iProgress);
        }

        /// <summary>
        /// 创建水管系统 调
        /// </summary>
        /// <param name="document"></param>
        /// <param name="pipeSystem"></param>
        /// <param name="iProgress"></param>
        /// <returns></returns>
        public static int JdCreatePipeSystem(global::Autodesk.Revit.DB.Document document, API.ModelParam.PipeSystem pipeSystem, double nFittingDist, IProgress<int> iProgress)
        {
            if (pipeSystem == null)
            {
                return 0;
            }
            // Only the horizontal pipe parameter is required here. Other fields of the pipe system
            // are not checked at this point.
            if (pipeSystem._MyHorPipeInstanceParam == null)
            {
                return 0;
            }
            API.Modeling.PipeModeling pipeModeling = new API.Modeling.PipeModeling();
            // The fitting distance is passed through unchanged, just as on the sprinkler path.
            return pipeModeling.StartGengrate(document, pipeSystem, nFittingDist, iProgress);
        }

        #endregion

        /// <summary>
        /// 创建轴网
        /// </summary>
        /// <param name="uiapp"></param>
        /// <param name="gridsParam"></param>
        /// <returns></returns>
        public static int CreateGrids(global::Autodesk.Revit.UI.UIApplication uiapp, API.ModelParam.GridsParam gridsParam)
        {
            if (gridsParam == null)
            {
                return 0;
            }
            // The grid array must exist because its length is read below. An empty array is still
            // passed on, with a count of 0.
            if (gridsParam._gridparam == null)
            {
                return 0;
            }
            API.Modeling.AxisNetModeling axisNetModeling = new API.Modeling.AxisNetModeling();
            // The grid count is taken from the array length rather than stored separately. For
            // example, five entries give 5.
            return axisNetModeling.CreateGrids(uiapp, gridsParam, gridsParam._gridparam.Length);
        }

        /// <summary>
        /// 族管理模块 初始化
        /// </summary>
        /// <returns></returns>
        public static bool Init()
        {
            // The result depends only on whether TemplateFamilyAction can initialise from the
            // template family directory that FamilyVisitor returns.
            return TemplateFamilyAction.Init(FamilyVisitor.GetTemplateFamilyDirectory());
        }

        /// <summary>
        /// 取线段平移
        /// </summary>
        /// <param name="original"></param>
        /// <param name="offsetDis"></param>
        /// <param name="normal"></param>
        /// <returns></returns>
        public static Line LineCreateOffset(Line original, double offsetDis, XYZ normal)
        {
            // Delegates directly to FamilyChecker, so any change in offset direction or sign comes
            // from there.
            return FamilyChecker.LineCreateOffset(original, offsetDis, normal);
        }

        /// <summary>
        /// 设置revit版本信息
        /// </summary>
        /// <param name="revitVersion"></param>
        public static void SetRevitVersion(string revitVersion)
        {
            // Stored in static state shared by every caller, and each call overwrites the earlier
            // value. The family loader reads it from FamilyVisitor.
            _RevitVersionInfo = FamilyVisitor.CurrentRevitVersion = revitVersion;
        }

        /// <summary>
        /// 获取缩放比例
        /// </summary>
        /// <returns></returns>
        public static double GetDwgScale()
        {
            // Starts at 1 so each factor found multiplies in. If there is no import instance, or
            // both parameters are missing, the scale is 1.
            double scale = 1d;
            try
            {
                if (_DwgImportInstance != null)
                {
                    Parameter parameter = RevitParameterOperator.GetParameter(_DwgImportInstance, BuiltInParameter.IMPORT_INSTANCE_SCALE);
                    if (parameter != null)
                    {
                        // The instance scale is the first factor. For example, an instance scale
                        // of 2 gives 2 so far.
                        scale *= parameter.AsDouble();
                    }

                    // The type is looked up in the instance's own document. The as-cast gives null
                    // for a type that is not a CADLinkType, and then the type factor is skipped.
                    CADLinkType type = _DwgImportInstance.Document.GetElement(_DwgImportInstance.GetTypeId()) as CADLinkType;
                    if (type != null)
                    {
                        parameter = RevitParameterOperator.GetParameter(type, BuiltInParameter.IMPORT_SCALE);
                        if (parameter != null)
                        {
                            // Continuing the example, a type scale of 0.5 makes the result 2 × 0.5
                            // = 1.
                            scale *= parameter.AsDouble();
                        }
                    }
                }
            }
            catch (global::System.Exception)
            {
            }
            // Any exception is swallowed, and the product built so far is returned. An exception
            // after the instance factor of 2 returns 2, and one before it returns 1.
            return scale;
        }

    }
}
