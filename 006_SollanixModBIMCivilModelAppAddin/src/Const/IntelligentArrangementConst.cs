/*
 * Display text for the intelligent arrangement features. Each generated element kind has a name
 * and a generate title, and there is also a wall-width option label plus category names for
 * columns, structural columns and structural framing. RequestHandler.GetName returns
 * CrossBeamTitle.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin.Const
{
    public class IntelligentArrangementConst
    {
        //过梁
        public const string CrossBeam = "过梁";
        //过梁
        public const string CrossBeamTitle = "生成过梁";
        //圈梁
        public const string Girth = "圈梁";
        //圈梁
        public const string GirthTitle = "生成圈梁";
        //构造柱
        public const string StructuralColumn = "构造柱";
        //构造柱
        public const string StructuralColumnTitle = "生成构造柱";
        //随墙宽
        public const string WideWithWall = "随墙宽";
        //柱
        public const string CategoryColumnStr = "柱";
        //结构柱
        public const string CategoryStructColumnStr = "结构柱";
        //结构框架
        public const string CategoryBeanStr = "结构框架";
    }
}
