/*
 * Validates a width entered as text. The template placeholder string is accepted as is; any other
 * text must parse as an int from 1 to 2000000.
 */
using System.Runtime.CompilerServices;
using Sollanix.ModBIM.MEPModel.CommonTools;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Helper
{
    /// <summary>
    /// 验证帮助类
    /// </summary>
    public static class ValidationHelper
    {
        /// <summary>
        /// 是否是有效的宽度
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="errMessage">错误消息</param>
        /// <returns>bool</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsWideValid(string value, out string errMessage)
        {
            if (!value.Equals(Strings.MEP_CMODEL_WIDE_TEMPLATE))
            {
                if (int.TryParse(value, out int wide))
                {
                    // For example, "0" and "2000001" fail this range check, while "12.5" fails the
                    // parse in the else branch; both paths set the same message.
                    if (wide <= 0 || wide > 2000000)
                    {
                        errMessage = Strings.MEP_CMODEL_WIDE_UNNORMAL;
                        return false;
                    }
                }
                else
                {
                    errMessage = Strings.MEP_CMODEL_WIDE_UNNORMAL;
                    return false;
                }
            }

            // On every true result, the error message is the empty string.
            errMessage = string.Empty;
            return true;
        }
    }
}
