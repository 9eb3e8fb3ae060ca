/*
 * Names the pile cap family folder and its parameters for width, length, surface layer name and
 * concrete grade.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin
{
    /// <summary>
    /// 承台族的目录与参数名
    /// </summary>
    public static class Setting
    {
        public const string XtFamilyFolder = "承台";

        public const string W = "宽度";

        public const string L = "长度";

        public const string FaceName = "面层名称";

        public const string ConcreteLevel = "混凝土等级";
    }
}
