/*
 * Message texts keyed by number; 6002 holds the notice that CAD recognition needs a 64-bit system.
 */
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel
{
    /// <summary>
    /// 提示文字表，按编号取
    /// </summary>
    public static class RevApp
    {
        public static readonly IReadOnlyDictionary<int, string> TextRes = new Dictionary<int, string>
        {
            { 6002, "CAD识别需要64位操作系统。" },
        };
    }
}
