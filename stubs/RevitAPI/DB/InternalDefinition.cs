// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.InternalDefinition. A built-in parameter that the suite looks up by
// name has the name a Chinese Revit gives it; the others are named after their BuiltInParameter.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class InternalDefinition : Definition
    {
        private static readonly Dictionary<BuiltInParameter, string> ChineseNames = new Dictionary<BuiltInParameter, string>
        {
            { BuiltInParameter.WALL_TOP_OFFSET, "顶部偏移" }, { BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM, "顶部偏移" },
            { BuiltInParameter.WALL_BASE_OFFSET, "底部偏移" }, { BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM, "底部偏移" },
            { BuiltInParameter.WALL_HEIGHT_TYPE, "顶部约束" }, { BuiltInParameter.WALL_USER_HEIGHT_PARAM, "无连接高度" },
            { BuiltInParameter.ROOM_NAME, "名称" }, { BuiltInParameter.WALL_ATTR_ROOM_BOUNDING, "房间边界" },
        };

        public InternalDefinition(string name, BuiltInParameter builtInParameter) : base(name) { BuiltInParameter = builtInParameter; }
        internal InternalDefinition(BuiltInParameter builtInParameter)
            : this(ChineseNames.TryGetValue(builtInParameter, out string name) ? name : builtInParameter.ToString(), builtInParameter) { }
        public BuiltInParameter BuiltInParameter { get; }
    }
}
