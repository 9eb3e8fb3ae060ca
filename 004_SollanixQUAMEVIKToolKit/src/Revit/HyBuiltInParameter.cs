/*
 * Maps Revit parameters and parameter-name strings to BuiltInParameter values. Whenever no
 * built-in member applies, it returns BuiltInParameter.INVALID, so callers test one sentinel value
 * instead of catching errors.
 */
using System;
using Autodesk.Revit.DB;
using System.Reflection;


namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// 定义参数类型
    /// </summary>
    public static class HyBuiltInParameter
    {
        /// <summary>
        /// 获取BuiltInParameter类型
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static BuiltInParameter GetBuiltInParameter(Parameter parameter)
        {
            // INVALID stays the result for a null parameter, a parameter with no definition, or a
            // definition that is not an InternalDefinition.
            BuiltInParameter builtInParameter = BuiltInParameter.INVALID;

            if (parameter != null && parameter.Definition != null)
            {
                Definition definition = parameter.Definition;
                if (definition is InternalDefinition)
                {
                    var idef = definition as InternalDefinition;
                    if (idef != null)
                    {
                        builtInParameter = idef.BuiltInParameter;
                    }
                }
            }

            return builtInParameter;
        }

        /// <summary>
        /// 获取BuiltInParameter
        /// </summary>
        /// <param name="builtInParameterName"></param>
        /// <returns></returns>
        public static BuiltInParameter Parse(string builtInParameterName)
        {
            BuiltInParameter ret = BuiltInParameter.INVALID;
            // Enum.TryParse also accepts numeric strings, so the IsDefined check is what rejects a
            // number that names no member. A null or unmatched name fails TryParse and also gives
            // INVALID.
            if (Enum.TryParse(builtInParameterName, out ret))
            {
                if (!Enum.IsDefined(typeof(BuiltInParameter), ret))
                {
                    ret = BuiltInParameter.INVALID;
                }
            }
            else
            {
                ret = BuiltInParameter.INVALID;
            }
            return ret;
        }

    }
}
