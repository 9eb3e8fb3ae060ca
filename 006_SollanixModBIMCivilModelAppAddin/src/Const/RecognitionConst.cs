/*
 * Fixed Chinese text shared by the recognition features: element kind names with matching preview
 * titles, setting labels, product folder, table and help-file names, and the header and separator
 * texts for level and column sheets. They are const, so callers compile the literal in, and a
 * changed value needs those callers rebuilt.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin.Const
{
    public class RecognitionConst
    {

        //风管
        public const string AirDuckTitle = "风管识别预览";
        //风管
        public const string AirDuct = "风管";
        // 梁
        public const string Beam = "梁";
        // 梁识别预览
        public const string BeamTitle = "梁识别预览";
        //桥架
        public const string BridgeFrame = "桥架";
        //桥架电缆识别预览
        public const string BridgeFrameTitle = "桥架电缆识别预览";
        //柱
        public const string Column = "柱";
        //拾取表格识别柱
        public const string ColumnByColumnSheet = "按住表识别柱";
        //柱识别预览
        public const string ColumnTitle = "柱识别预览";
        //装饰构件
        public const string DecorateComponent = "装饰构件";
        //装饰构件识别
        public const string DecorateComponentTitle = "装饰构件识别";
        // 默认值
        public const string DefaultValue = "默认值";
        //门
        public const string Door = "门";
        //双扇平开门
        public const string DoorDoubleSide = "双扇平开门";
        // 单扇平开门
        public const string DoorSingleSide = "单扇平开门";
        //门窗底部高度
        public const string DoorWinBtmHeight = "门窗底部高度";
        //门窗
        public const string DoorWindow = "门窗";
        //门窗识别预览
        public const string DoorWinTitle = "门窗识别预览";

        //轻危险级
        public const string LightDangerousLevel = "轻危险级";
        //中危险级
        public const string MiddleDangerousLevel = "中危险级";
        //桩
        public const string Pile = "桩";
        //桩底部设置
        public const string PileBottomSetting = "桩底部设置";
        //承台
        public const string PileCap = "承台";
        //承台参数设置
        public const string PileCapParamSetting = "承台参数设置";
        //承台识别预览
        public const string PileCapTitle = "承台识别预览";
        //独立基础
        public const string IndependentFoundation = "独立基础";
        //独立基础参数设置
        public const string IndependentFoundationParamSetting = "独立基础参数设置";
        //独立基础识别预览
        public const string IndependentFoundationTitle = "独立基础识别预览";
        //桩识别预览
        public const string PileTitle = "桩识别预览";
        // 管道
        public const string PipeLine = "管道";
        //管道识别预览
        public const string PipeLineTitle = "管道识别预览";
        //严重危险级
        public const string SeriousDangerousLevel = "严重危险级";
        //设置1
        public const string Setting1 = "仅以尺寸命名";
        //设置2
        public const string Setting2 = "标注名称包含梁跨";
        //设置3
        public const string Setting3 = "每跨梁在支座处断开";
        // 场地构件
        public const string SiteComponent = "场地构件";
        //场地构件识别
        public const string SiteComponentTitle = "场地构件识别";
        //喷淋系统
        public const string SpraySystem = "喷淋系统";
        //喷淋系统识别
        public const string SpraySystemTitle = "喷淋系统识别";
        //顶部偏移
        public const string TopOffset = "顶部偏移";

        /// <summary>
        /// Wall-specific variant of TopOffset; TopOffset's text is also the parameter name that
        /// RequestHandler looks up as a literal.
        /// </summary>
        public const string WallTopOffset = "墙顶部偏移";

        /// <summary>
        /// Beam-specific variant of the same top-offset label.
        /// </summary>
        public const string BeamTopOffset = "梁顶部偏移";
        //下喷
        public const string DownSpread = "下喷";
        //上下喷
        public const string UpAndDownSpread = "上下喷";
        //上喷
        public const string UpSpread = "上喷";
        //墙
        public const string Wall = "墙";
        //墙识别预览
        public const string WallTitle = "墙识别预览";
        // 窗
        public const string Window = "窗";
        //双扇平开窗
        public const string WindowDoubleSide = "双扇平开窗";
        // 单扇平开窗
        public const string WindowSingleSide = "单扇平开窗";
        /// <summary>
        /// Product-level names: the data folder, the project table title and the help file, which
        /// carries a .chm extension.
        /// </summary>
        public const string ProDataFolderName = "CivilModel";
        public const string ProjectTableName = "示例建模(土建)";
        public const string ProjectHelpName = "示例建模(土建)软件帮助文档.chm";
        //识别用到的数据常量
        public const string SpaceString = "空";
        /// <summary>
        /// Level sheet header texts: name, floor height in millimetres and elevation in metres, as
        /// the labels state, and the level head type.
        /// </summary>
        public const string Name = "名称";
        public const string FloorHeight = "层高(mm)";
        public const string Elevation = "标高(m)";
        public const string LevelType = "标头类型";
        /// <summary>
        /// Column sheet header texts for the column number and the b x h section size.
        /// </summary>
        public const string PillarNameStr = "柱号";
        public const string PillarSize = "截面bxh";
        /// <summary>
        /// Separator text; splitting a value such as 1~3 on it yields 1 and 3.
        /// </summary>
        public const string FloorHeightSplit = "~";
        /// <summary>
        /// Rectangular column family name text.
        /// </summary>
        public const string ColumnFamilyNameHm = "HM-矩形柱";
        /// <summary>
        /// Header text for the explanation column.
        /// </summary>
        public const string ColumnExplainName = "说明";
    }
}
