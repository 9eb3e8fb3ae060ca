/*
 * Turns parameter objects for beams, caps, columns, piles, walls, grids, floors and doors or
 * windows into Revit elements, and most Create methods return 0 when a required part is null. Cap,
 * column and pile creation first resolve a template family name. They then load or generate that
 * family inside a Revit transaction and write the resulting type name back into the parameter
 * object. Only after that do they hand the object to the matching modeling class, whose
 * StartGengrate places the instances. The static fields hold process-wide state: the imported DWG
 * instance and transform, linked DWG paths, template names and the Revit version. GetDwgScale
 * reads _DwgImportInstance, so that field has to be set before a scale other than 1.0 can come
 * back.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.CivilModel.StructureAPI;
using Sollanix.ModBIM.CivilModel.StructureAPI.Modeling;
using ModelParam = Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// 创建各种模型实例
    /// </summary>
    public class InstanceBuilder
    {
        /// <summary>
        /// DWG文档名
        /// </summary>
        public static string _DwgFullPath = null;

        /// <summary>
        /// 导入Revit中的DWG文件
        /// </summary>
        public static ImportInstance _DwgImportInstance = null;

        /// <summary>
        /// 从dwg坐标到Revit坐标的变换
        /// </summary>
        public static Transform _DwgTrans = null;

        /// <summary>
        /// 全局参照文件
        /// </summary>
        public static List<string> _linkedDwgFiles = new List<string>();

        /// <summary>
        /// Revit版本
        /// </summary>
        public static string _RevitVersionInfo = null;

        /// <summary>
        /// 梁模板族名
        /// </summary>
        public static string beamFamilyTemplateName = "東行梁";

        /// <summary>
        /// 梁模板族文件相对族目录的路径（不含扩展名）
        /// </summary>
        public static string beamTemplateRelativePath = "/构件/结构柱与梁/東行梁";

        /// <summary>
        /// 根据配置参数创建梁实例
        /// </summary>
        public static int CreateBeams(UIApplication uiapp, ModelParam.BeamsParam beamsParam)
        {
            // Beams need no family loading here. A null parameter object or a missing curve stops
            // before BeamModeling is created.
            if (beamsParam == null)
            {
                return 0;
            }
            if (beamsParam._Curve == null)
            {
                return 0;
            }

            // The whole parameter object goes to BeamModeling unchanged, and its StartGengrate
            // result is returned as is.
            BeamModeling beamModeling = new BeamModeling();
            return beamModeling.StartGengrate(uiapp, beamsParam);
        }

        /// <summary>
        /// 根据配置参数创建承台实例
        /// </summary>
        public static int CreateCaps(UIApplication uiapp, ModelParam.CapsParam capsParam, string str1)
        {
            // All three parts are needed later. The length of _CapParam becomes the count passed
            // to StartGengrate, and the runtime class of _SymbolParam drives the template choice.
            if (capsParam == null)
            {
                return 0;
            }
            if (capsParam._CapParam == null)
            {
                return 0;
            }
            if (capsParam._SymbolParam == null)
            {
                return 0;
            }

            string newTypeName = null;
            CapsModeling capsModeling = new CapsModeling();
            // The runtime class name of _SymbolParam is passed, not the declared type, so each
            // concrete subclass can resolve to a different template for the same str1.
            string realTamplateName = capsModeling.GetRealTamplateName(str1, capsParam._SymbolParam.GetType().Name);
            // Every ".rfa" occurrence is removed, so both the name compared in the branch below
            // and the one stored in _SymbolName carry no extension.
            realTamplateName = realTamplateName.Replace(".rfa", "");

            bool b剖面新增族是否成功 = false;
            // The transaction is created without a using block; it is committed on success and
            // rolled back on failure, so a partial template load does not land in the
            // document.
            Transaction transaction = new Transaction(uiapp.ActiveUIDocument.Document, "创建承台类型");
            try
            {
                transaction.Start();  //一定要启动事务

                // On this branch _SymbolParam is treated as ModelParam.Aliens. A family is
                // generated from its profile curves and insert point with _UpHeigth as the height,
                // and the generated type name, returned through newTypeName, replaces _SymbolName.
                if (realTamplateName.Equals("SlopeGenerator." + str1))
                {
                    ModelParam.Aliens aliens = capsParam._SymbolParam as ModelParam.Aliens;
                    CurveArrArray profile = aliens._Curve;
                    b剖面新增族是否成功 = TemplateFamilyAction.LoadAlianTemplateFamily(uiapp, str1,
                        aliens._Name, profile, aliens._insertPoint, out newTypeName, capsParam._SymbolParam._UpHeigth);
                    capsParam._SymbolName = newTypeName;
                }
                else
                {
                    // Otherwise the type named realTamplateName is requested from the fixed
                    // rectangular-column template file, and that same name is stored as the symbol
                    // to place.
                    b剖面新增族是否成功 = FamilyTool.LoadTemplateFamily(uiapp.ActiveUIDocument.Document, "EOSecStruct.Concrete-Rectangular-Column.rfa", realTamplateName);
                    capsParam._SymbolName = realTamplateName;
                }
                transaction.Commit();
            }
            catch (Exception)
            {
                if (transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
            }

            // If loading failed or threw, nothing is built and 0 is returned.
            if (!b剖面新增族是否成功)
            {
                return 0;
            }

            // Placement runs only after the type transaction has been committed, with the length
            // of _CapParam as the instance count.
            return capsModeling.StartGengrate(uiapp, capsParam, capsParam._CapParam.Length);
        }

        /// <summary>
        /// 根据配置参数创建柱子实例
        /// </summary>
        public static int CreateColumns(UIApplication uiapp, ModelParam.ColumnsParam columnsParam)
        {
            if (columnsParam == null)
            {
                return 0;
            }
            if (columnsParam._ColumnParam == null)
            {
                return 0;
            }
            if (columnsParam._SymbolParam == null)
            {
                return 0;
            }

            string newTypeName = null;
            ColumnModeling columnModeling = new ColumnModeling();
            // Columns use a fixed template base name, while caps take theirs from the caller's
            // str1.
            string strcol = "Concrete-Rectangular-Column.rfa";
            string realTamplateName = columnModeling.GetRealTamplateName(strcol, columnsParam._SymbolParam.GetType().Name);

            bool b剖面新增族是否成功 = false;
            Transaction transaction = new Transaction(uiapp.ActiveUIDocument.Document, "创建柱类型");

            try
            {
                transaction.Start();  //一定要启动事务

                // This name was not stripped of ".rfa", so the comparison keeps the extension. The
                // generated column family gets a height of 0.0, unlike caps.
                if (realTamplateName.Equals("SlopeGenerator.rfa"))
                {
                    ModelParam.Aliens aliens = columnsParam._SymbolParam as ModelParam.Aliens;
                    CurveArrArray profile = aliens._Curve;
                    b剖面新增族是否成功 = TemplateFamilyAction.LoadAlianTemplateFamily(uiapp, strcol,
                        aliens._Name, profile, aliens._insertPoint, out newTypeName, 0.0);
                    columnsParam._SymbolName = newTypeName;
                }
                else
                {
                    b剖面新增族是否成功 = FamilyTool.LoadTemplateFamily(uiapp.ActiveUIDocument.Document,
                        "EOSecStruct.Concrete-Rectangular-Column.rfa", realTamplateName);
                    columnsParam._SymbolName = realTamplateName;
                }
                transaction.Commit();
            }
            catch (Exception)
            {
                if (transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
            }

            if (!b剖面新增族是否成功)
            {
                return 0;
            }

            // The length of _ColumnParam is the count handed to StartGengrate.
            return columnModeling.StartGengrate(uiapp, columnsParam, columnsParam._ColumnParam.Length);
        }

        /// <summary>
        /// 根据配置参数创建门窗实例
        /// </summary>
        public static int CreateDoorWindows(UIApplication uiapp, ModelParam.DoorWindowsParam doorWindowsParam)
        {
            if (doorWindowsParam == null)
            {
                return 0;
            }
            if (doorWindowsParam._Location == null)
            {
                return 0;
            }
            // When _IsInOrOut is true, the family named by _CategoryName and _SymbolName is loaded
            // first. Otherwise DoorWindowModeling is called directly, with no family load.
            if (doorWindowsParam._IsInOrOut == true)
            {
                return CreateDoorWindows_Auto(uiapp, doorWindowsParam);
            }
            else
            {
                DoorWindowModeling doorWindowModeling = new DoorWindowModeling();
                // The length of _Location is passed as the number of instances to create.
                return doorWindowModeling.StartGengrate(uiapp, doorWindowsParam, doorWindowsParam._Location.Length);
            }
        }

        /// <summary>
        /// Loads the _SymbolName template inside its own transaction, commits,
        /// then builds instances outside that transaction. Any exception, including one thrown
        /// while building, returns 0.
        /// </summary>
        public static int CreateDoorWindows_Auto(UIApplication uiapp,
            ModelParam.DoorWindowsParam doorWindowsParam)
        {
            using (Transaction transaction = new Transaction(uiapp.ActiveUIDocument.Document,
                "创建门窗实例"))
            {
                try
                {
                    transaction.Start();  //一定要启动事务

                    string fileName = doorWindowsParam._CategoryName;
                    string symbolName = doorWindowsParam._SymbolName;
                    FamilyTool.LoadTemplateFamily(uiapp.ActiveUIDocument.Document, fileName, symbolName);

                    transaction.Commit();

                    DoorWindowModeling doorWindowModeling = new DoorWindowModeling();
                    // StartGengrate runs after Commit, so placement happens with the loading
                    // transaction already ended.
                    return doorWindowModeling.StartGengrate(uiapp, doorWindowsParam, doorWindowsParam._Location.Length);
                }
                catch
                {
                    // If the exception comes before Commit, the still-started transaction is
                    // rolled back when the using block disposes it.
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns null for an empty profile list. Otherwise FloorModeling builds the floors and
        /// assigns NewSymbolName through its own out parameter.
        /// </summary>
        public static List<Floor> CreateFloors(UIApplication uiapp,
            List<Autodesk.Revit.DB.CurveArray> profile,
            string familyname, string symbolyname, double offset, double coreWidth,
            bool _bIsStructure, out string NewSymbolName)
        {
            // The out parameter has to be assigned before the early return, so it starts as the
            // requested symbol name.
            NewSymbolName = symbolyname;

            if (profile.Count <= 0)
            {
                return null;
            }

            FloorModeling floorModeling = new FloorModeling();
            return floorModeling.StartGengrate(uiapp, profile,
                familyname, symbolyname, offset, coreWidth, _bIsStructure, out NewSymbolName);
        }

        /// <summary>
        /// 根据配置参数创建轴网实例
        /// </summary>
        public static int CreateGrids(UIApplication uiapp, ModelParam.GridsParam gridsParam)
        {
            if (gridsParam == null)
            {
                return 0;
            }
            // Grid creation needs the _gridparam array, and its length is the count passed to
            // AxisNetModeling.CreateGrids.
            if (gridsParam._gridparam == null)
            {
                return 0;
            }

            AxisNetModeling axisNetModeling = new AxisNetModeling();

            return axisNetModeling.CreateGrids(uiapp, gridsParam, gridsParam._gridparam.Length);
        }

        /// <summary>
        /// 根据配置参数创建柱帽
        /// </summary>
        public static int CreatePCC<T>(UIApplication uiapp, object pilesParam)
        {
            return 0;
        }

        /// <summary>
        /// 根据配置参数创建桩柱
        /// </summary>
        public static int CreatePiles(UIApplication uiapp, ModelParam.PilesParam pilesParam)
        {
            if (pilesParam == null)
            {
                return 0;
            }

            if (pilesParam._PileParam == null)
            {
                return 0;
            }

            if (pilesParam._SymbolParam == null)
            {
                return 0;
            }

            string newTypeName = null;
            PilesModeling pilesModeling = new PilesModeling();
            // Piles use a fixed template base name, and the template resolved from it decides the
            // branch below.
            string strcol = "EOStructPile.rfa";
            string realTamplateName = pilesModeling.GetRealTamplateName(strcol, pilesParam._SymbolParam.GetType().Name);

            bool b剖面新增族是否成功 = false;
            Transaction transaction = new Transaction(uiapp.ActiveUIDocument.Document, "创建桩柱类型");

            try
            {
                transaction.Start();  //一定要启动事务

                // Only the "PileRaft.rfa" template generates a family. Its height is _Depth +
                // _UpHeigth, so a depth of 2.0 and an up-height of 0.5 give 2.5.
                if (realTamplateName.Equals("PileRaft.rfa"))
                {
                    ModelParam.Aliens aliens = pilesParam._SymbolParam as ModelParam.Aliens;
                    CurveArrArray profile = aliens._Curve;
                    b剖面新增族是否成功 = TemplateFamilyAction.LoadAlianTemplateFamily(uiapp, strcol,
                        aliens._Name, profile, aliens._insertPoint, out newTypeName, pilesParam._SymbolParam._Depth
                        + pilesParam._SymbolParam._UpHeigth);
                    pilesParam._SymbolName = newTypeName;
                }
                else
                {
                    b剖面新增族是否成功 = FamilyTool.LoadTemplateFamily(uiapp.ActiveUIDocument.Document,
                        "EOSecStruct.Concrete-Rectangular-Column.rfa", realTamplateName);
                    pilesParam._SymbolName = realTamplateName;
                }

                transaction.Commit();
            }
            catch (Exception)
            {
                // Failures are rolled back and swallowed; the flag is still false, so the method
                // returns 0 below.
                if (transaction.GetStatus() == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
            }

            if (!b剖面新增族是否成功)
            {
                return 0;
            }

            // The length of _PileParam is the number of piles passed to StartGengrate.
            return pilesModeling.StartGengrate(uiapp, pilesParam, pilesParam._PileParam.Length);
        }

        /// <summary>
        /// 根据配置参数创建 墙实例
        /// </summary>
        public static int CreateWalls(UIApplication uiapp, ModelParam.WallsParam wallsParam)
        {
            if (wallsParam == null)
            {
                return 0;
            }
            if (wallsParam._Curve == null)
            {
                return 0;
            }

            WallModeling wallModeling = new WallModeling();

            // The length of _Curve is passed as the count, alongside the whole parameter object.
            return wallModeling.StartGengrate(uiapp, wallsParam, wallsParam._Curve.Length);

        }

        /// <summary>
        /// 在dll初始化时调用该方法，检查schema.ini是否存在，并生成本地族模板路径
        /// </summary>
        public static bool Init()
        {
            // Returns the result of TemplateFamilyAction.Init for the template directory that
            // FamilyVisitor reports.
            return TemplateFamilyAction.Init(FamilyVisitor.GetTemplateFamilyDirectory());
        }

        /// <summary>
        /// 根据回调overrige绘制一条平行线
        /// </summary>
        public static Autodesk.Revit.DB.Line LineCreateOffset(Autodesk.Revit.DB.Line original, double offsetDis, XYZ normal)
        {
            // Delegates entirely to FamilyChecker.LineCreateOffset with the same arguments.
            return FamilyChecker.LineCreateOffset(original, offsetDis, normal);
        }

        /// <summary>
        /// 设置Revit版本
        /// </summary>
        /// <param name="revitVersion"></param>
        public static void SetRevitVersion(string revitVersion)
        {
            // The version is set on FamilyVisitor as well as here, so the two copies stay equal as
            // long as this method is used to change it.
            _RevitVersionInfo = revitVersion;
            FamilyVisitor.CurrentRevitVersion = revitVersion;
        }

        /// <summary>
        /// 得到dwg导入坐标系到Revit坐标系的缩放系数
        /// </summary>
        public static double GetDwgScale()
        {
            // Scale starts at 1.0 and is multiplied by each factor found: the instance's import
            // scale, then the DWG-to-feet scale of its CADLinkType. For example, 2.0 and 0.5 give
            // 1.0. With no instance, the result stays 1.0.
            double scale = 1.0;

            try
            {
                if (null != _DwgImportInstance)
                {
                    Parameter importInstanceScaleParameter = RevitParameterOperator.GetParameter((Element)_DwgImportInstance,
                        BuiltInParameter.IMPORT_SCALE_VAL);

                    if (null != importInstanceScaleParameter)
                    {
                        scale *= importInstanceScaleParameter.AsDouble();
                    }

                    // The type is looked up through the instance's own document. The as-cast
                    // yields null for any other type, which skips the second factor.
                    CADLinkType cadLinkType = ((Element)_DwgImportInstance).Document.GetElement
                        (((Element)_DwgImportInstance).GetTypeId()) as CADLinkType;

                    if (null != cadLinkType)
                    {
                        importInstanceScaleParameter = RevitParameterOperator.GetParameter((Element)cadLinkType,
                             BuiltInParameter.DWG_TO_FT_SCALE);

                        if (null != importInstanceScaleParameter)
                        {
                            scale *= importInstanceScaleParameter.AsDouble();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Factors gathered before the exception are kept, so a failure after the first
                // multiplication still returns the import scale.
                return scale;
            }

            return scale;
        }
    }
}
