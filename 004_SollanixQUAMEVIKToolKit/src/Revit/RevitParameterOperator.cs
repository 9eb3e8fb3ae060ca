/*
 * Reads and writes parameter values on Revit elements, finding each parameter by BuiltInParameter,
 * by name, or by another parameter's Definition. Getters check StorageType and return a fallback
 * value (0, -1, null or string.Empty) when the parameter is missing or stored as a different kind.
 * Setters choose the Parameter.Set overload from the runtime type of the supplied object and
 * report the outcome as a bool, catching exceptions instead of throwing. CopyAllParamValue walks
 * the source element's parameters and sends each one through the Definition-based
 * SetElementParameterValue, so copying and single writes share one code path. Parameter.Set
 * changes the document, so callers need an open Revit transaction; no method here starts one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// Some methods are extension methods on Element and others are plain statics, so call sites
    /// mix both styles. The name-based readers and the two name-based setters at the end all
    /// resolve parameters through the private GetParameterByName.
    /// </summary>
    public static class RevitParameterOperator
    {
        #region   元素复制

        /// <summary>
        /// 将源对象的所有参数值复制到目标设定值当中。
        /// </summary>
        /// <param name="sourceEle">要从中复制参数的源元素。</param>
        /// <param name="destEle">要向其复制参数的目标元素。</param>
        public static void CopyAllParamValue(Element sourceEle, Element destEle,List<BuiltInParameter> noCopyParams = null)
        {
            // Any exception ends the whole copy silently. Parameters already written stay written,
            // and the caller gets no signal that the copy stopped partway.
            try
            {
                // Compares .NET runtime types, not Revit family or element types. Two
                // FamilyInstance objects pass this check, but a Wall and a FamilyInstance return
                // at once and nothing is copied.
                if (sourceEle.GetType() != destEle.GetType()) return;
                ParameterSetIterator paramterIt = sourceEle.Parameters.ForwardIterator();
                while (paramterIt.MoveNext())
                {
                    Parameter param = paramterIt.Current as Parameter;
                    // Read-only parameters cannot be set, and parameters without a value are
                    // skipped, so the destination keeps its own values for both.
                    if (param != null && !param.IsReadOnly && param.HasValue)
                    {
                        // 如果 noCopyParams 不为空 检查是否为排除复制参数
                        if (noCopyParams != null && param.Definition is InternalDefinition)
                        {
                            // Only an InternalDefinition carries a BuiltInParameter. Parameters
                            // with any other kind of Definition bypass the exclusion list and are
                            // always copied.
                            var builtInParam = (param.Definition as InternalDefinition).BuiltInParameter;
                            // Linear search of the exclusion list for every parameter, so n
                            // parameters and k exclusions cost about n·k comparisons.
                            if (noCopyParams.FindIndex(t=>t.Equals(builtInParam))!=-1)
                            {
                                continue;
                            }
                        }
                        // The bool result is ignored. A parameter the destination lacks is skipped
                        // without notice, because the Definition-based setter returns false for
                        // it.
                        SetElementParameterValue(destEle, param);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取参数值（以double类型返回结果，如果类型不符合，则返回0）
        /// </summary>
        /// <param name="element"></param>
        /// <param name="builtInParameter"></param>
        /// <returns></returns>
        public static double Get_ParameterAsDouble(Element element, BuiltInParameter builtInParameter)
        {
            // AsDouble yields Revit internal units, so lengths come back in feet. A missing
            // parameter and a real value of 0 both return 0.
            Parameter parameter = element.get_Parameter(builtInParameter);
            if (parameter != null && parameter.StorageType == StorageType.Double)
            {
                return parameter.AsDouble();
            }
            return 0;
        }

        /// <summary>
        /// 获取参数值（以ElementId类型返回结果，如果类型不符合，则返回null）
        /// </summary>
        /// <param name="element"></param>
        /// <param name="builtInParameter"></param>
        /// <returns></returns>
        public static ElementId Get_ParameterAsElementId(Element element, BuiltInParameter builtInParameter)
        {
            // null means either that the parameter is absent or that it is not stored as an
            // ElementId.
            Parameter parameter = element.get_Parameter(builtInParameter);
            if (parameter != null && parameter.StorageType == StorageType.ElementId)
            {
                return parameter.AsElementId();
            }
            return null;
        }

        /// <summary>
        /// 获取参数值（以int类型返回结果，如果类型不符合，则返回-1）
        /// </summary>
        /// <param name="element"></param>
        /// <param name="builtInParameter"></param>
        /// <returns></returns>
        public static int Get_ParameterAsInt(this Element element, BuiltInParameter builtInParameter)
        {
            // -1 marks "missing or not an integer", but -1 can also be a genuine integer value, so
            // callers cannot tell these cases apart.
            Parameter parameter = element.get_Parameter(builtInParameter);
            if (parameter != null && parameter.StorageType == StorageType.Integer)
            {
                return parameter.AsInteger();
            }
            return -1;
        }

        /// <summary>
        /// 获取参数值（以string类型返回结果，如果类型不符合，则返回string.Empty"）
        /// </summary>
        /// <param name="element"></param>
        /// <param name="builtInParameter"></param>
        /// <returns></returns>
        public static string Get_ParameterAsString(Element element, BuiltInParameter builtInParameter)
        {
            // string.Empty only covers a missing or non-string parameter. When the parameter is a
            // string, whatever AsString gives back is passed through unchanged.
            Parameter parameter = element.get_Parameter(builtInParameter);
            if (parameter != null && parameter.StorageType == StorageType.String)
            {
                return parameter.AsString();
            }
            return string.Empty;
        }

        /// <summary>
        /// 得到元素在BuiltInParameter上的参数值，值可能为Double、ElementId、Int、String等类型
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="enumValue">内置参数</param>
        /// <returns>参数值</returns>
        public static object GetElementParamterValue(this Element element, BuiltInParameter enumValue)
        {
            // Returns null for a null element or a missing parameter, so null cannot tell absence
            // apart from other failures.
            if (element == null)
                return null;

            Parameter para = element.get_Parameter(enumValue);
            if (para == null)
            {
                return null;
            }

            object val = null;
            try
            {
                // The result is boxed, so callers must cast it to match the storage type. For
                // example, a Double parameter holding 3.5 returns a boxed double that needs
                // (double)val.
                if (para.StorageType.Equals(StorageType.Double))
                {
                    val = para.AsDouble();
                }
                else if (para.StorageType.Equals(StorageType.ElementId))
                {
                    val = para.AsElementId();
                }
                else if (para.StorageType.Equals(StorageType.Integer))
                {
                    val = para.AsInteger();
                }
                else if (para.StorageType.Equals(StorageType.String))
                {
                    val = para.AsString();
                }
                else if (para.StorageType.Equals(StorageType.None))
                {
                    // None-storage parameters have no typed accessor, so their display-formatted
                    // text from AsValueString is returned instead.
                    val = para.AsValueString();
                }
                else
                {
                    val = null;
                }
            }
            catch (Exception)
            {
                // A failing accessor turns into null instead of propagating the exception.
                val = null;
            }
            return val;
        }

        /// <summary>
        /// 得到元素在BuiltInParameter上的参数值，值可能为Double、ElementId、Int、String等类型
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="nValue">内置参数</param>
        /// <returns>参数值</returns>
        public static object GetElementParamterValue(Element element, int nValue)
        {
            // For a null element this overload returns a boxed false, while the enum overload it
            // forwards to returns null for a missing parameter.
            if (element == null)
                return false;

            // Enum.ToObject accepts any int, including values that no BuiltInParameter member
            // defines. Nothing is checked here, and get_Parameter decides the outcome.
            BuiltInParameter enumValue = (BuiltInParameter)Enum.ToObject(typeof(BuiltInParameter), nValue);
            return GetElementParamterValue(element, enumValue);
        }

        /// <summary>
        /// 得到元素在实例//类型参数上的参数值，strDefinitionName，值可能为Double、ElementId、Int、String等类型
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="strDefinitionName">实例//类型参数名称</param>
        /// <returns>参数值</returns>
        public static object GetElementParamterValue(this Element element, string strDefinitionName)
        {
            if (element == null)
                return null;

            // Matches by parameter name across instance and type parameters. If several parameters
            // share the name, Revit chooses which one comes back.
            Parameter para = element.LookupParameter(strDefinitionName);
            if (para == null)
            {
                return null;
            }

            object val = null;
            try
            {
                // Same storage-type dispatch as the BuiltInParameter overload; only the lookup
                // differs.
                if (para.StorageType.Equals(StorageType.Double))
                {
                    val = para.AsDouble();
                }
                else if (para.StorageType.Equals(StorageType.ElementId))
                {
                    val = para.AsElementId();
                }
                else if (para.StorageType.Equals(StorageType.Integer))
                {
                    val = para.AsInteger();
                }
                else if (para.StorageType.Equals(StorageType.String))
                {
                    val = para.AsString();
                }
                else if (para.StorageType.Equals(StorageType.None))
                {
                    val = para.AsValueString();
                }
                else
                {
                    val = null;
                }
            }
            catch (Exception)
            {
                val = null;
            }
            return val;
        }
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="element">图元</param>
        /// <param name="buildIn">BuildIn参数</param>
        /// <returns></returns>
        public static Parameter GetParameter(Element element, BuiltInParameter buildIn)
        {
            // No null check: a null element throws, and a missing parameter returns null.
            Parameter para = element.get_Parameter(buildIn);

            return para;
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="element">图元</param>
        /// <param name="name">参数名</param>
        /// <returns>参数</returns>
        public static Parameter GetParameter(Element element, string name)
        {
            // GetParameters returns every parameter with this name. The first one in Revit's order
            // is taken, and the rest are ignored.
            var AllParam = element.GetParameters(name);
            if (AllParam != null && AllParam.Count > 0)
            {
                return AllParam[0];
            }
            return null;
        }

        /// <summary>
        /// 获取参数值（以double类型返回结果，如果类型不符合，则返回0）
        /// </summary>
        /// <param name="element"></param>
        /// <param name="strParamterName"></param>
        /// <returns></returns>
        public static double GetParameterByNameAsDouble(this Element element, string strParamterName)
        {

            // Uses the private GetParameterByName, so duplicate names resolve to the first match,
            // as in GetParameter(Element, string).
            Parameter parameter = GetParameterByName(element, strParamterName);
            if (parameter != null && parameter.StorageType == StorageType.Double)
            {
                return parameter.AsDouble();
            }
            return 0;
        }

        /// <summary>
        /// 获取参数值（以ElementId类型返回结果，如果类型不符合，则返回null）
        /// </summary>
        /// <param name="element"></param>
        /// <param name="strParamterName"></param>
        /// <returns></returns>
        public static ElementId GetParameterByNameAsElementId(Element element, string strParamterName)
        {
            // null covers a missing parameter, a parameter of another storage type, and a real
            // ElementId value alike.
            Parameter parameter = GetParameterByName(element, strParamterName);
            if (parameter != null && parameter.StorageType == StorageType.ElementId)
            {
                return parameter.AsElementId();
            }
            return null;
        }

        /// <summary>
        /// 获取参数值（以int类型返回结果，如果类型不符合，则返回-1）
        /// </summary>
        /// <param name="element"></param>
        /// <param name="strParamterName"></param>
        /// <returns></returns>
        public static int GetParameterByNameAsInt(this Element element, string strParamterName)
        {

            // Same -1 fallback as Get_ParameterAsInt, with the parameter looked up by name
            // instead.
            Parameter parameter = GetParameterByName(element, strParamterName);
            if (parameter != null && parameter.StorageType == StorageType.Integer)
            {
                return parameter.AsInteger();
            }
            return -1;
        }

        /// <summary>
        /// 获取参数值（以string类型返回结果，如果类型不符合，则返回string.Empty"）
        /// </summary>
        /// <param name="element"></param>
        /// <param name="strParamterName"></param>
        /// <returns></returns>
        public static string GetParameterByNameAsString(Element element, string strParamterName)
        {

            // As with the BuiltInParameter version, only a missing or non-string parameter maps to
            // string.Empty.
            Parameter parameter = GetParameterByName(element, strParamterName);
            if (parameter != null && parameter.StorageType == StorageType.String)
            {
                return parameter.AsString();
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取图元全部参数
        /// </summary>
        /// <param name="element">图元</param>
        /// <returns></returns>
        public static List<Parameter> GetParamsFromEle(Element element)
        {
            // Never returns null. A null element yields an empty list, so callers can enumerate
            // the result without checking.
            List<Parameter> paramList = new List<Parameter>();

            if (element == null)
            {
                return paramList;
            }

            // Walks the element's whole ParameterSet in iterator order and keeps every entry that
            // casts to Parameter.
            ParameterSetIterator eleParamSetIt = element.Parameters.ForwardIterator();
            while (eleParamSetIt.MoveNext())
            {
                Parameter param = eleParamSetIt.Current as Parameter;
                if (param != null)
                {
                    paramList.Add(param);
                }
            }
            return paramList;
        }

        /// <summary>
        /// 得到参数的类型
        /// </summary>
        /// <param name="element">图元</param>
        /// <param name="strParameterName">参数名称</param>
        /// <returns>参数的类型</returns>
        public static StorageType GetParamterStorageType(Element element, string strParameterName)
        {
            // StorageType.None is returned both for a missing parameter and for one really stored
            // as None, so callers cannot tell the two apart.
            Parameter para = GetParameterByName(element, strParameterName);
            if (para == null)
            {
                return StorageType.None;
            }
            else
            {
                return para.StorageType;
            }
        }

        /// <summary>
        /// 得到参数的类型
        /// </summary>
        /// <param name="element">图元</param>
        /// <param name="builtInParameter">内部参数</param>
        /// <returns>参数的类型</returns>
        public static StorageType GetParamterStorageType(Element element, BuiltInParameter builtInParameter)
        {
            // No null check on element here, unlike the GetElementParamterValue overloads.
            Parameter para = element.get_Parameter(builtInParameter);
            if (para == null)
            {
                return StorageType.None;
            }
            else
            {
                return para.StorageType;
            }
        }

        /// <summary>
        ///     重载向元素参数写入参数值.
        ///     <para>将param参数的值：写入到destEle参数当中。</para>
        /// </summary>
        /// <param name="DestEle">元素</param>
        /// <param name="param">参数值</param>
        /// <returns></returns>
        public static bool SetElementParameterValue(this Element DestEle, Parameter param)
        {
            Parameter resultPara = null;
            try
            {
                // Finds the destination parameter through the source parameter's Definition, so
                // the two elements must share that definition. A parameter the destination lacks
                // returns false.
                resultPara = DestEle.get_Parameter(param.Definition);
                if (resultPara == null)
                {
                    return false;
                }
                // A source parameter with StorageType.None matches no branch. Nothing is written,
                // yet the method still returns true.
                if (param.StorageType == StorageType.Double)
                {
                    // Each Set result is discarded, so true only means that no exception was
                    // thrown, not that the value actually changed.
                    resultPara.Set(param.AsDouble());
                }
                else if (param.StorageType == StorageType.Integer)
                {
                    resultPara.Set(param.AsInteger());
                }
                else if (param.StorageType == StorageType.ElementId)
                {
                    resultPara.Set(param.AsElementId());
                }
                else if (param.StorageType == StorageType.String)
                {
                    resultPara.Set(param.AsString());
                }
            }
            catch (Exception)
            {
                // Exceptions from lookup or Set become false, including a null DestEle or param.
                return false;
            }
            return true;
        }

        #endregion


        #region   设置参数值

        /// <summary>
        /// 将值写入到参数BuiltInParameter中
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="enumValue">内置参数</param>
        /// <param name="objParametetValue">值</param>
        public static bool SetElementParameterValue(this Element element, BuiltInParameter enumValue, object objParametetValue)
        {
            if (element == null)
                return false;

            // A null parameter ends the call early with false, before any value conversion is
            // tried.
            Parameter para = element.get_Parameter(enumValue);
            if (para == null)
            {
                return false;
            }

            try
            {
                bool bSet = false;
                // Dispatch is on the exact boxed type. A float, long or decimal matches no branch
                // and returns false; for example, 1.5f fails where 1.5 would be written.
                if (objParametetValue is double)
                {
                    double dbValue = (double)objParametetValue;
                    bSet = para.Set(dbValue);
                }
                else if (objParametetValue is ElementId)
                {
                    bSet = para.Set(objParametetValue as ElementId);
                }
                else if (objParametetValue is int || objParametetValue is Enum)
                {
                    int nValue = (int)objParametetValue;
                    bSet = para.Set(nValue);
                }
                else if (objParametetValue is string)
                {
                    bSet = para.Set(objParametetValue as string);
                }
                else
                {
                    return false;
                }
                // Returns Revit's own result from Set, unlike the Definition-based overload, which
                // ignores it.
                return bSet;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 将值写入到参数BuiltInParameter中
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="nValue">内置参数</param>
        /// <param name="objParametetValue">值</param>
        public static bool SetElementParameterValue(this Element element, int nValue, object objParametetValue)
        {
            if (element == null)
                return false;

            // Converts the raw int to BuiltInParameter without checking it is defined, then
            // delegates the whole write to the enum overload.
            BuiltInParameter enumValue = (BuiltInParameter)Enum.ToObject(typeof(BuiltInParameter), nValue);
            return SetElementParameterValue(element, enumValue, objParametetValue);
        }

        /// <summary>
        /// 将值写入到参数定义名为strDefinitionName中，实例参数与类型参数都可以
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="strDefinitionName">实例参数或类型参数名称</param>
        /// <param name="objParametetValue">值</param>
        public static bool SetElementParameterValue(this Element element, string strDefinitionName, object objParametetValue)
        {
            if (element == null)
                return false;

            // Name lookup via LookupParameter finds instance or type parameters alike; a missing
            // name returns false.
            Parameter para = element.LookupParameter(strDefinitionName);
            if (para == null)
            {
                return false;
            }

            try
            {
                bool bSet = false;
                if (objParametetValue is double)
                {
                    double dbValue = (double)objParametetValue;
                    bSet = para.Set(dbValue);
                }
                else if (objParametetValue is ElementId)
                {
                    bSet = para.Set(objParametetValue as ElementId);
                }
                else if (objParametetValue is int)
                {
                    int nValue = (int)objParametetValue;
                    bSet = para.Set(nValue);
                }
                else if (objParametetValue is string)
                {
                    bSet = para.Set(objParametetValue as string);
                }
                else
                {
                    return false;
                }
                return bSet;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        ///     通过变量名获取变量，返回
        ///     <para>是否能修改</para>
        ///     <para>仅针对double类型的值有效，贴歌判断使用了Double精度10-4的比较</para>
        /// </summary>
        /// <param name="element"></param>
        /// <param name="varName"></param>
        /// <param name="varValue"></param>
        /// <returns></returns>
        public static bool SetParameterByNameAsDouble(Element element, string varName, double varValue)
        {
            Parameter para = GetParameterByName(element, varName);
            // Writes only when the new value differs from the current AsDouble by more than about
            // 1e-4. For example, current 2.00005 and new 2.0 differ by 0.00005, so nothing is
            // written and false is returned. StorageType is not checked, and Set's result is
            // ignored.
            if ((para != null) && (Math.Abs((double)(varValue - para.AsDouble())) > 9.999999747378752E-05))
            {
                para.Set(varValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通过变量名获取变量，返回是否能修改
        /// </summary>
        /// <param name="element"></param>
        /// <param name="varName"></param>
        /// <param name="varValue"></param>
        /// <returns></returns>
        public static bool SetParameterByNameAsInt(Element element, string varName, int varValue)
        {
            // No comparison with the current value: any found parameter is written, and true is
            // returned whatever Set reports.
            Parameter para = GetParameterByName(element, varName);
            if (para != null)
            {
                para.Set(varValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 通过参数名获取Parameter
        /// </summary>
        /// <param name="element"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private static Parameter GetParameterByName(Element element, string name)
        {
            // Shared lookup for the name-based methods. It returns null when GetParameters yields
            // null or no matches, and otherwise the first match.
            List<Parameter> AllParam = new List<Parameter>();
            var data = element.GetParameters(name);
            if (data == null) {
                return null;
            }

            // Copies the matches into a List so Count and First can be used. Only the first
            // element is ever read.
            AllParam = data.ToList();

            if (AllParam.Count == 0)
            {
                return null;
            }
            return AllParam.First();
        }

        #endregion

    }
}
