/*
 * Supplies the pile cap recognition texts as read-only instance properties on one shared instance,
 * _Default, which is created when the type is first used. Each property returns a fixed literal:
 * the layer labels, the window titles, the family name and type-name prefix, the double pile cap
 * elevation and option labels, a separator and two shape names.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin
{
    /// <summary>
    /// 承台识别界面与类型命名用的文字
    /// </summary>
    public class Settings
    {
        public static Settings _Default { get; } = new Settings();

        public string LevelTop => "上层";
        public string LevelMid => "中层";
        public string LevelBottom => "下层";
        public string PileCapRecognition => "承台识别";
        public string BatchChanges => "承台批量修改";
        public string PileCapFamilyName => "承台";
        public string PileCapTemplet => "承台-";
        public string Doublepilecap_TopElevation => "上层标高";
        public string Doublepilecap_MiddleElevation => "中层标高";
        public string Doublepilecap_BottomElevation => "下层标高";
        public string Doublepilecap_TransverseReinforcement => "横向加强";
        public string Doublepilecap_Membrane => "防水膜";
        public string BottomHigh => "底部高度";
        public string AllLayersOfPileCapShow => "全部层";
        public string SplitStr => "_";
        public string ShapeCircle => "HM-圆形";
        public string ShapeSquare => "HM-矩形";
    }
}
