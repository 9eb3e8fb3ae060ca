/*
 * Reads and writes Revit element parameters, found by built-in parameter, by name, or by an
 * integer code cast to BuiltInParameter. The typed getters return a fallback value (0, -1, null or
 * empty string) when the parameter is missing or has another storage type. The object getters
 * choose the accessor from the parameter's StorageType. The setters choose the Set overload from
 * the runtime type of the value passed in. CopyAllParamValue walks a source element's parameters
 * and hands each one to SetElementParameterValue(Element, Parameter). Revit only accepts the
 * writes inside an open transaction on the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

// ReSharper disable once CheckNamespace
namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// 族参数操作类
    /// </summary>
    public  class ParameterHelper
    {

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static void CopyAllParamValue(Element sourceEle, Element destEle, List<BuiltInParameter> noCopyParams = null)
        {
            try
            {
                // Elements of different runtime classes are left untouched and nothing is reported
                // to the caller.
                if (sourceEle.GetType() != destEle.GetType())
                    return;
                ParameterSetIterator iter = sourceEle.Parameters.ForwardIterator();
                while (iter.MoveNext())
                {
                    if (!(iter.Current is Parameter curParam))
                        continue;
                    // Parameters with no value are skipped too, so the destination keeps whatever
                    // it already had for them.
                    if (curParam.IsReadOnly || !(curParam.HasValue))
                        continue; //如果是只读属性，不进行考虑
                    // The exclusion list is checked only for parameters with an
                    // InternalDefinition. Shared and other external parameters are always copied.
                    // A non-built-in internal parameter reports BuiltInParameter.INVALID, so it is
                    // skipped only if INVALID is in the list.
                    if (noCopyParams != null && curParam.Definition is InternalDefinition)
                    {
                        // The helper object captures the current BuiltInParameter so its Equals
                        // method can serve as the Predicate for FindIndex.
                        BuiltInParameterSearch builtInParameterSearch= new BuiltInParameterSearch() {BuiltInParam = (curParam.Definition as InternalDefinition).BuiltInParameter};
                    if (noCopyParams.FindIndex(builtInParameterSearch.Equals )!= -1)
                            continue; //内置参数需要判断是否进行复制
                    }
                    // Each write's bool result is ignored. A parameter that fails to copy is
                    // passed over silently, and an exception thrown elsewhere in the loop (caught
                    // below) ends the copy part-way.
                    SetElementParameterValue(destEle, curParam);
                }
            }
            catch (Exception ex)
            {
                
            }
        }
        /// <summary>
        /// 获得参数值
        /// </summary> 

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static double Get_ParameterAsDouble(Element element, BuiltInParameter builtInParameter)
        {
            // Returns 0 both when the parameter is absent and when it is not stored as a double,
            // so callers cannot tell those cases from a real zero.
            var curParam = element.get_Parameter(builtInParameter);
            if (curParam != null && curParam.StorageType == StorageType.Double)
            {
                return curParam.AsDouble();
            }

            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static ElementId Get_ParameterAsElementId(Element element, BuiltInParameter builtInParameter)
        {
            // Returns null when the parameter is absent or not ElementId-typed, so callers must
            // null-check before using the id.
            var curParam = element.get_Parameter(builtInParameter);
            if (curParam != null && curParam.StorageType == StorageType.ElementId)
            {
                return curParam.AsElementId();
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static int Get_ParameterAsInt(Element element, BuiltInParameter builtInParameter)
        {
            // -1 is the fallback for a missing or non-integer parameter. It collides with a
            // genuinely stored -1.
            var curParam = element.get_Parameter(builtInParameter);
            if (curParam != null && curParam.StorageType == StorageType.Integer)
            {
                return curParam.AsInteger();
            }

            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static string Get_ParameterAsString(Element element, BuiltInParameter builtInParameter)
        {
            // An empty string stands for missing or non-string parameters. A present string
            // parameter's own AsString result is returned as is.
            var curParam = element.get_Parameter(builtInParameter);
            if (curParam != null && curParam.StorageType == StorageType.String)
            {
                return curParam.AsString();
            }

            return string.Empty;
        }
        /// <summary>
        /// 获得元素中的参数值
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static object GetElementParamterValue(Element element, BuiltInParameter enumValue)
        {
            // Returns a boxed value whose CLR type follows the parameter's StorageType (double,
            // ElementId, int or string). A null element, a missing parameter or an accessor
            // exception all yield null.
            if (element == null)
            {
                return null;
            }
            Parameter param = element.get_Parameter(enumValue);
            if (param == null)
            {
                return null;
            }
            object objRetValue;
            try
            {
                if (param.StorageType.Equals(StorageType.Double))
                {
                    objRetValue = param.AsDouble();
                }
                else if (param.StorageType.Equals(StorageType.ElementId))
                {
                    objRetValue = param.AsElementId();
                }
                else if (param.StorageType.Equals(StorageType.Integer))
                {
                    objRetValue = param.AsInteger();
                }
                else if (param.StorageType.Equals(StorageType.String))
                {
                    objRetValue = param.AsString();
                }
                else if (param.StorageType.Equals(StorageType.None))
                {
                    // For StorageType.None there is no raw value, so the display string from
                    // AsValueString is returned instead.
                    objRetValue = param.AsValueString();
                }
                else
                {
                    objRetValue = null;
                }
            }
            catch (Exception ex)
            {
                objRetValue = null;
            }
            return objRetValue;
        }

        /// <summary>
        /// 获得元素中的参数值
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static object GetElementParamterValue(Element element, int nValue)
        {
            // Unlike the other overloads, a null element here yields the boxed value false rather
            // than null.
            if (element == null)
            {
                return false;
            }
            // Enum.ToObject does not range-check. An integer with no matching BuiltInParameter
            // member still becomes a BuiltInParameter value and goes on to the lookup.
            BuiltInParameter param = (BuiltInParameter)Enum.ToObject(typeof(BuiltInParameter), nValue);
            return GetElementParamterValue(element, param);
        }

        /// <summary>
        /// 获得元素中的参数值
        /// </summary> 

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static object GetElementParamterValue(Element element, string strDefinitionName)
        {
            if (element == null)
            {
                return null;
            }
            // Matches by parameter name through LookupParameter rather than by built-in id. The
            // StorageType dispatch below mirrors the BuiltInParameter overload.
            Parameter param = element.LookupParameter(strDefinitionName);
            if (param == null)
            {
                return null;
            }
            object objRetValue;
            try
            {
                if (param.StorageType.Equals(StorageType.Double))
                {
                    objRetValue = param.AsDouble();
                }
                else if (param.StorageType.Equals(StorageType.ElementId))
                {
                    objRetValue = param.AsElementId();
                }
                else if (param.StorageType.Equals(StorageType.Integer))
                {
                    objRetValue = param.AsInteger();
                }
                else if (param.StorageType.Equals(StorageType.String))
                {
                    objRetValue = param.AsString();
                }
                else if (param.StorageType.Equals(StorageType.None))
                {
                    objRetValue = param.AsValueString();
                }
                else
                {
                    objRetValue = null;
                }
            }
            catch (Exception ex)
            {
                objRetValue = null;
            }
            return objRetValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static Parameter GetParameter(Element element, BuiltInParameter buildIn)
        {
            // Plain pass-through to get_Parameter, which returns null when the element has no such
            // parameter.
            return element.get_Parameter(buildIn);
        }
        /// <summary>
        /// 通过参数名获取参数
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static Parameter GetParameter(Element element, string name)
        {
            // Several parameters can share a name. Only the first in the order GetParameters
            // returns is used, and null means no match.
            IList<Parameter> pars = element.GetParameters(name);
            if (pars != null && pars.Count > 0)
            {
                return pars[0];
            }
            return null;
        }

        /// <summary>
        /// 通过参数名读取参数值（DOUBLE）
        /// </summary> 

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static double GetParameterByNameAsDouble(Element element, string strParamterName)
        {
            // Goes through the private GetParameterByName, so a null element throws here rather
            // than returning the fallback 0.
            Parameter param = GetParameterByName(element, strParamterName);
            if (param != null && param.StorageType == StorageType.Double)
            {
                return param.AsDouble();
            }

            return 0;
        }

        /// <summary>
        /// 通过参数名读取参数值（ElementId）
        /// </summary> 

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static ElementId GetParameterByNameAsElementId(Element element, string strParamterName)
        {
            // Returns null for a missing or non-ElementId parameter, the same contract as
            // Get_ParameterAsElementId.
            Parameter param = GetParameterByName(element, strParamterName);
            if (param != null && param.StorageType == StorageType.ElementId)
            {
                return param.AsElementId();
            }

            return null;
        }

        /// <summary>
        /// 通过参数名读取参数值（Int）
        /// </summary> 

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static int GetParameterByNameAsInt(Element element, string strParamterName)
        {
            // -1 is the fallback here as well, matching Get_ParameterAsInt.
            Parameter param = GetParameterByName(element, strParamterName);
            if (param != null && param.StorageType == StorageType.Integer)
            {
                return param.AsInteger();
            }
            return -1;
        }


        /// <summary>
        /// 通过参数名称读取参数值（字符串）
        /// </summary> 

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static string GetParameterByNameAsString(Element element, string strParamterName)
        {
            // An empty string is the fallback, matching Get_ParameterAsString.
            Parameter param = GetParameterByName(element, strParamterName);
            if (param != null && param.StorageType == StorageType.String)
            {
                return param.AsString();
            }

            return string.Empty;
        }



        /// <summary>
        /// 获取elment里所有的参数
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static List<Parameter> GetParamsFromEle(Element element)
        {
            // A new list is built on every call, and a null element gives an empty list rather
            // than null. Callers can change the list, but the Parameter objects in it still belong
            // to the element.
            List<Parameter> retParams = new List<Parameter>();
            if (element == null)
            {
                return retParams;
            }
            else
            {
                ParameterSetIterator iter = element.Parameters.ForwardIterator();
                while (iter.MoveNext())
                {
                    if (!(iter.Current is Parameter curParam))
                        continue;
                    retParams.Add(curParam);
                }
                return retParams;
            }
        }
        /// <summary>
        /// 获得参数值类型
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static StorageType GetParamterStorageType(Element element, string strParameterName)
        {
            Parameter param = GetParameterByName(element, strParameterName);
            // StorageType.None is returned for a missing parameter as well as for one whose
            // storage really is None.
            return param?.StorageType ?? StorageType.None;
        }


        /// <summary>
        /// 获得参数值类型
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static StorageType GetParamterStorageType(Element element, BuiltInParameter builtInParameter)
        {
            Parameter param = element.get_Parameter(builtInParameter);
            // Same contract as the name-based overload, but keyed by built-in parameter.
            return param?.StorageType ?? StorageType.None;
        }         
      
        /// <summary>
        /// 设置参数的值
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static bool SetElementParameterValue(Element DestEle, Parameter param)
        {
            try
            {
                // The destination parameter is looked up by the source's Definition, so copying
                // only works when both elements carry the same definition.
                Parameter parDestParam = DestEle.get_Parameter(param.Definition);
                if (parDestParam == null)
                {
                    return false;
                }
                // A parameter with StorageType.None matches no branch. Nothing is written, yet the
                // method still returns true.
                if (param.StorageType == StorageType.Double)
                {
                    parDestParam.Set(param.AsDouble());
                }
                else if (param.StorageType == StorageType.Integer)
                {
                    parDestParam.Set(param.AsInteger());
                }
                else if (param.StorageType == StorageType.ElementId)
                {
                    parDestParam.Set(param.AsElementId());
                }
                else if (param.StorageType == StorageType.String)
                {
                    parDestParam.Set(param.AsString());
                }

            }
            catch (Exception ex)
            {

                return false;
            }
            return true;
        }

        /// <summary>
        /// 设置元素中的参数值
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static bool SetElementParameterValue(Element element, BuiltInParameter enumValue, object objParametetValue)
        {
            if (element == null)
            {
                return false;
            }
            Parameter param = element.get_Parameter(enumValue);
            if (param == null)
            {
                return false;
            }
            try
            {
                bool bSet = false;
                // The runtime type of the value selects the Set overload. Boxed float, long and
                // other numeric types match no branch and return false.
                if (objParametetValue is double z_Double)
                {
                    double temp = z_Double;
                    bSet = param.Set(temp);
                }
                else if (objParametetValue is ElementId)
                {
                    bSet = param.Set(objParametetValue as ElementId);
                }
                else if (objParametetValue is int || objParametetValue is Enum)
                {
                    int temp = (int)objParametetValue;
                    bSet = param.Set(temp);
                }
                else if (objParametetValue is string)
                {
                    bSet = param.Set(objParametetValue as string);
                }
                else
                {
                    return false;
                }
                // This is Revit's own Set result, which is false when the value is not accepted
                // for the parameter.
                return bSet;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 设置元素中的参数值
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static bool SetElementParameterValue(Element element, int nValue, object objParametetValue)
        {
            if (element == null)
            {
                return false;
            }
            // Uses the same unchecked integer-to-enum cast as the int getter overload, then
            // forwards to the BuiltInParameter setter.
            BuiltInParameter param = (BuiltInParameter)Enum.ToObject(typeof(BuiltInParameter), nValue);
            return SetElementParameterValue(element, param, objParametetValue);
        }

        /// <summary>
        /// 设置元素中的参数值
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static bool SetElementParameterValue(Element element, string strDefinitionName, object objParametetValue)
        {
            if (element == null)
            {
                return false;
            }
            Parameter param = element.LookupParameter(strDefinitionName);
            if (param == null)
            {
                return false;
            }
            try
            {
                bool bSet = false;
                if (objParametetValue is double z_Double)
                {
                    double temp = z_Double;
                    bSet = param.Set(temp);
                }
                else if (objParametetValue is ElementId)
                {
                    bSet = param.Set(objParametetValue as ElementId);
                }
                else if (objParametetValue is int)
                {
                    int temp = (int)objParametetValue;
                    bSet = param.Set(temp);
                }
                else if (objParametetValue is string)
                {
                    bSet = param.Set(objParametetValue as string);
                }
                else
                {
                    return false;
                }
                return bSet;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 设置族参数
        /// </summary> 

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static bool SetParameterByNameAsDouble(Element element, string varName, double varValue)
        {
            Parameter param = GetParameterByName(element, varName);
            if (param != null)
            {
                // The value is written only when it differs from the current one by more than
                // 0.0001 internal units. Setting 2.00005 over 2.0, for example, leaves the
                // parameter as it is and returns false. The result of Set itself is not checked.
                if (Math.Abs(varValue - param.AsDouble()) > .0001f)
                {
                    param.Set(varValue);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 设置族参数
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)] 
public static bool SetParameterByNameAsInt(Element element, string varName, int varValue)
        {
            Parameter param = GetParameterByName(element, varName);
            if (param != null)
            {
                // Returns true whenever the parameter exists, whatever Set reports.
                param.Set(varValue);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 根据名称获取参数
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)] 
private static Parameter GetParameterByName(Element element, string name)
        {
            // This matches the public GetParameter(Element, string) but goes through a list copy.
            // A null element throws a NullReferenceException.
            List<Parameter> pars = new List<Parameter>();
            var builtInParameters = element.GetParameters(name);
            if (builtInParameters != null)
            {
                pars = builtInParameters.ToList();
            }

            if (pars.Count == 0)
            {
                return null;
            }
            return pars.First();
        }

        /// <summary>
        /// Wraps a single BuiltInParameter so that an instance method can be handed to
        /// List.FindIndex as a Predicate&lt;BuiltInParameter&gt;.
        /// </summary>
        private sealed class BuiltInParameterSearch
        {
            public BuiltInParameter BuiltInParam;

            [MethodImpl(MethodImplOptions.NoInlining)] 
public bool Equals(BuiltInParameter builtInParameter)
            {
                return builtInParameter.Equals(BuiltInParam);
            }
        }

    }
}
