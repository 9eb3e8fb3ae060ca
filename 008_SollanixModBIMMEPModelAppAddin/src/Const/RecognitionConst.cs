namespace Sollanix.ModBIM.MEPModel.AppAddin.Const
{
    /// <summary>
    /// 模型识别常量
    /// </summary>
    public class RecognitionConst
    {
        /// <summary>
        /// 柱
        /// </summary>
        public const string Column = "柱";

        /// <summary>
        /// 墙
        /// </summary>
        public const string Wall = "墙";

        /// <summary>
        /// 梁
        /// </summary>
        public const string Beam = "梁";

        /// <summary>
        /// 门窗
        /// </summary>
        public const string DoorWindow = "门窗";

        /// <summary>
        /// 门
        /// </summary>
        public const string Door = "门";

        /// <summary>
        /// 窗
        /// </summary>
        public const string Window = "窗";

        /// <summary>
        /// 桩
        /// </summary>
        public const string Pile = "桩";

        /// <summary>
        /// 承台
        /// </summary>
        public const string PileCap = "承台";

        /// <summary>
        /// 管道
        /// </summary>
        public const string PipeLine = "管道";

        /// <summary>
        /// 风管
        /// </summary>
        public const string AirDuct = "风管";

        /// <summary>
        /// 桥架
        /// </summary>
        public const string BridgeFrame = "桥架";

        /// <summary>
        /// 装饰构件
        /// </summary>
        public const string DecorateComponent = "装饰构件";

        /// <summary>
        /// 场地构件
        /// </summary>
        public const string SiteComponent = "场地构件";

        /// <summary>
        /// 机电构件
        /// </summary>
        public const string MepComponent = "机电构件";

        /// <summary>
        /// 灯具、插座
        /// </summary>
        public const string LightOrSocket = "灯具、插座";

        /// <summary>
        /// 风口
        /// </summary>
        public const string Tuyere = "风口";

        /// <summary>
        /// 管道附件
        /// </summary>
        public const string PipeAccessories = "管道附件";

        /// <summary>
        /// 机电设备
        /// </summary>
        public const string ElectromechanicalEquipment = "机电设备";

        /// <summary>
        /// ColumnTitle
        /// </summary>
        public const string ColumnTitle = "柱识别预览";

        /// <summary>
        /// WallTitle
        /// </summary>
        public const string WallTitle = "墙识别预览";

        /// <summary>
        /// BeamTitle
        /// </summary>
        public const string BeamTitle = "梁识别预览";

        /// <summary>
        /// PileTitle
        /// </summary>
        public const string PileTitle = "桩识别预览";

        /// <summary>
        /// PileCapTitle
        /// </summary>
        public const string PileCapTitle = "承台识别预览";

        /// <summary>
        /// DoorWinTitle
        /// </summary>
        public const string DoorWinTitle = "门窗识别预览";

        /// <summary>
        /// PipeLineTitle
        /// </summary>
        public const string PipeLineTitle = "管道识别预览";

        /// <summary>
        /// AirDuckTitle
        /// </summary>
        public const string AirDuckTitle = "风管识别预览";

        /// <summary>
        /// BridgeFrameTitle
        /// </summary>
        public const string BridgeFrameTitle = "桥架电缆识别预览";

        /// <summary>
        /// Setting1
        /// </summary>
        public const string Setting1 = "仅以尺寸命名";

        /// <summary>
        /// Setting2
        /// </summary>
        public const string Setting2 = "标注名称包含梁跨";

        /// <summary>
        /// Setting3
        /// </summary>
        public const string Setting3 = "每跨梁在支座处断开";

        /// <summary>
        /// TopOffset
        /// </summary>
        public const string TopOffset = "顶部偏移";

        /// <summary>
        /// 桩底部设置
        /// </summary>
        public const string PileBottomSetting = "桩底部设置";

        /// <summary>
        /// 承台参数设置
        /// </summary>
        public const string PileCapParamSetting = "承台参数设置";

        /// <summary>
        /// 门窗底部高度
        /// </summary>
        public const string DoorWinBtmHeight = "门窗底部高度";

        /// <summary>
        /// 单扇平开门
        /// </summary>
        public const string DoorSingleSide = "单扇平开门";

        /// <summary>
        /// 双扇平开门
        /// </summary>
        public const string DoorDoubleSide = "双扇平开门";

        /// <summary>
        /// 单扇平开窗
        /// </summary>
        public const string WindowSingleSide = "单扇平开窗";

        /// <summary>
        /// 双扇平开窗
        /// </summary>
        public const string WindowDoubleSide = "双扇平开窗";

        /// <summary>
        /// DecorateComponentTitle
        /// </summary>
        public const string DecorateComponentTitle = "装饰构件识别";

        /// <summary>
        /// SiteComponentTitle
        /// </summary>
        public const string SiteComponentTitle = "场地构件识别";

        /// <summary>
        /// MepComponentTitle
        /// </summary>
        public const string MepComponentTitle = "机电构件识别";

        /// <summary>
        /// DefaultValue
        /// </summary>
        public const string DefaultValue = "默认值";

        /// <summary>
        /// 喷淋系统
        /// </summary>
        public const string SpraySystem = "喷淋系统";

        /// <summary>
        /// 喷淋系统识别
        /// </summary>
        public const string SpraySystemTitle = "喷淋系统识别";

        /// <summary>
        /// 轻危险级
        /// </summary>
        public const string LightDangerousLevel = "轻危险级";

        /// <summary>
        /// 中危险级
        /// </summary>
        public const string MiddleDangerousLevel = "中危险级";

        /// <summary>
        /// 严重危险级
        /// </summary>
        public const string SeriousDangerousLevel = "严重危险级";

        /// <summary>
        /// 上喷
        /// </summary>
        public const string UpSpread = "上喷";

        /// <summary>
        /// 下喷
        /// </summary>
        public const string DownSpread = "下喷";

        /// <summary>
        /// 上下喷
        /// </summary>
        public const string UpAndDownSpread = "上下喷";

        /// <summary>
        /// TableName
        /// </summary>
        public const string ProjectTableName = "启衡建模(机电)";

        /// <summary>
        /// 工程配置数据文件夹名称
        /// </summary>
        public const string ProDataFolderName = "MEPModel";

        /// <summary>
        /// 启衡建模帮助文档
        /// </summary>
        public const string ProjectHelpName = "启衡建模(机电)软件帮助文档.chm";
    }
}
