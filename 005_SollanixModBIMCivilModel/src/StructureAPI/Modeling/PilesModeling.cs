/*
 * Places pile foundation instances on the current level from a PilesParam. StartGengrate copies
 * the parameters into fields that its helpers read. It then finds or creates a family symbol whose
 * size matches the symbol parameters. In one transaction it creates one instance per index below
 * count, moves and rotates each one to its PileParam location, ties it to the current level with
 * the stored offset as elevation, and writes type-specific dimensions and the concrete value. The
 * fields must be set before SetLevelParamAndLocation and SetParamValue run, because both read
 * _SysmbolName, _SymbolParam, _baseLevel and offset. The return value counts the indices whose
 * placement did not throw.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using Sollanix.QUAMEVIK.ToolKit.Revit;

using Sollanix.ModBIM.CivilModel.Utils;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.Modeling
{
    public class PilesModeling : BaseModeling
    {
        /// <summary>
        /// Elevation offset written to every instance by SetLevelParamAndLocation. It is taken from
        /// the parameter object in StartGengrate.
        /// </summary>
        double offset;
        /// <summary>
        /// One entry per pile, indexed by the loop in StartGengrate. It needs at least count
        /// entries; any index past the end throws inside the per-pile catch and is skipped.
        /// </summary>
        PileParam[] pileParam;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="uiapp"></param>
        /// <param name="param"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int StartGengrate(
            UIApplication uiapp,
            PilesParam param,
            int count)
        {
            //Start
            //参数缓存
            _SymbolParam = param._SymbolParam;
            _Name = param._Name;
            _SysmbolName = param._SymbolName;
            this.pileParam = param._PileParam;
            this._uiapp = uiapp;
            this._counts = count;
            this.offset = param._Offset; /*当前楼层顶标高为桩底标高*/

            Document _doc = _uiapp.ActiveUIDocument.Document;
            string fmlSymName = this._SysmbolName;
            string strSymName = this._Name;
            bool bUseSameName = param._bUseSameNameFamilySymbol;
            FamilySymbol familySymbol = null;
            // A same-named symbol is looked up only when the flag is set. Even then it is replaced
            // below when IsSymbolSameSize_CPC reports different sizes.
            if (bUseSameName)
            {
                familySymbol = FindSameNameSymbol(_doc, fmlSymName, strSymName, "结构基础");
            }
            // 类型不存在/参数不一致新建
            if (familySymbol == null ||
                !IsSymbolSameSize_CPC(familySymbol, _SymbolParam))
            {
                familySymbol = CreateNewFamilySymbol2(_doc, fmlSymName, strSymName, "结构基础", true);
                SetSymbolParam_CPC(familySymbol, _SymbolParam);
            }

            // Creation can also yield null. In that case nothing is placed and 0 is returned.
            if (familySymbol == null)
            {
                //Over
                return 0;
            }
            // Every instance is placed on this level and referenced to it. Without a level, 0 is
            // returned before any transaction opens.
            _baseLevel = LevelTool.GetCurrentLevel(_doc);
            if (_baseLevel == null)
            {
                return 0;
            }

            int iCounts = 0;
            Transaction ts_mainModeling = new Transaction(_uiapp.ActiveUIDocument.Document, "联合基础建模");

            try
            {
                // The failure preprocessor is attached before Start, so it handles the failures
                // raised while this transaction commits.
                FailureHandlingOptions options_ts1 = ts_mainModeling.GetFailureHandlingOptions();
                options_ts1.SetFailuresPreprocessor(new MyFailuresPreprocessor());
                options_ts1.SetClearAfterRollback(true);
                ts_mainModeling.SetFailureHandlingOptions(options_ts1);

                ts_mainModeling.Start();
                for (int i = 0; i < _counts; i++)
                {
                    try
                    {
                        XYZ insPoint = new XYZ(0, 0, 0);
                        Level level = _baseLevel;
                        // The instance is created at the origin, and SetLevelParamAndLocation then
                        // moves and rotates it to the pile's location.
                        FamilyInstance instance = _doc.Create.NewFamilyInstance(insPoint, familySymbol, level, StructuralType.Column);
                        if (instance != null)
                        {
                            SetLevelParamAndLocation(instance, this.pileParam[i]);
                            SetParamValue(instance, _SymbolParam);

                            RevitParameterOperator.SetElementParameterValue(instance, "桩身probuild", param._strConcreteLevel);

                            //处理aliens的材质问题
                            if (_SysmbolName.Contains("Alien"))
                            {
                                Material material = GetMaterial(_doc, "桩身混凝土");
                                if (material != null)
                                {
                                    // The material is written on instance.Symbol, so it applies to
                                    // the type and therefore to every instance of that type, not
                                    // just this one.
                                    RevitParameterOperator.SetElementParameterValue(instance.Symbol, (BuiltInParameter)(-1005500), material.Id);
                                }
                            }
                        }
                        // Counted whenever the block above did not throw.
                        iCounts++;
                    }
                    catch
                    {
                        // A failure on one pile skips only that pile; the others are still created
                        // in the same transaction.
                        continue;
                    }
                }
                ts_mainModeling.Commit();
            }
            catch (System.Exception)
            {
                // The transaction is committed rather than rolled back here, so instances created
                // before the outer failure are kept.
                ts_mainModeling.Commit();
            }

            //Over
            return iCounts;

        }
        /// <summary>
        /// 检查族类型是否满足当前需求
        /// </summary>
        /// <param name="familySymbol"></param>
        /// <param name="symbolParam"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckParamValue(
            FamilySymbol familySymbol,
            SymbolParam symbolParam)
        {
            bool bRet = false;

            // The size check comes first, and the L2 and H checks below can only narrow its
            // result.
            bRet = IsSymbolSameSize_CPC(familySymbol, symbolParam);

            // The match is on the runtime type's simple name, so only an object whose class is
            // named exactly PileParam skips the depth and height checks.
            if (!symbolParam.GetType().Name.Equals("PileParam"))
            {
                double depth = symbolParam._Depth;
                double height = symbolParam._UpHeigth;
                // Each value must lie within 0.001 of the stored parameter. With _Depth 1.5, an L2
                // of 1.5004 passes and 1.502 fails.
                bRet = bRet && (Math.Abs((double)RevitParameterOperator.GetElementParamterValue(familySymbol, "L2") - depth) < 0.001 ? true : false);
                bRet = bRet && (Math.Abs((double)RevitParameterOperator.GetElementParamterValue(familySymbol, "H") - height) < 0.001 ? true : false);
            }

            return bRet;

        }
        /// <summary>
        /// 设置实例标高相关参数
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="pileParamValue"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetLevelParamAndLocation(FamilyInstance familyInstance, PileParam pileParamValue)
        {
            XYZ location = pileParamValue._Location;
            // This uses the same name test as StartGengrate, so the insert-point shift and the
            // material setting apply to the same symbols.
            if (_SysmbolName.Contains("Alien"))
            {
                Aliens symbolParam = _SymbolParam as Aliens;
                if (symbolParam != null)
                {
                    XYZ pointInsert = new XYZ(symbolParam._insertPoint.X, symbolParam._insertPoint.Y, symbolParam._insertPoint.Z);
                    // The insert point shifts the placement. A location of (10, 5, 0) plus an
                    // insert point of (0.5, -0.5, 0) places the instance at (10.5, 4.5, 0).
                    location += pointInsert;
                }
            }
            BaseModeling.MoveRotateFamilyInstance(familyInstance, location, pileParamValue._Rotate);

            //相对标高---/*相对当前楼层顶标高的设为相对当前楼层顶标高*/
            familyInstance.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM).Set(this._baseLevel.Id);
            //标高偏移量
            Parameter parameter = familyInstance.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);
            // After the reference level is set to the current level, the offset is measured from
            // it. Instances expose either the elevation parameter or the elevation-or-offset one,
            // so the second is tried when the first is missing. If both are absent, no offset is
            // applied.
            if (parameter == null)
            {
                parameter = familyInstance.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_OR_OFFSET_PARAM);
            }
            if (parameter != null)
            {
                parameter.Set(this.offset);
            }
        }
        /// <summary>
        /// 设置参数值
        /// </summary>
        /// <param name="familyInstance"></param>
        /// <param name="symbolParam"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetParamValue(FamilyInstance familyInstance, SymbolParam symbolParam)
        {

            if (!symbolParam.GetType().Name.Equals("PileParam"))
            {
                // Any exception from writing L2 or H is swallowed, so the instance is kept with
                // whatever values its family already had.
                try
                {
                    double depth = symbolParam._Depth;
                    double height = symbolParam._UpHeigth;
                    RevitParameterOperator.SetElementParameterValue(familyInstance, "L2", depth);
                    RevitParameterOperator.SetElementParameterValue(familyInstance, "H", height);

                }
                catch { }
            }

        }
    }
}
