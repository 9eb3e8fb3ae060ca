namespace Sollanix.ModBIM.CivilModel.Utils
{
    /// <summary>
    /// INVALID = -1 keeps zero available for ELEMENT, so the default value is not the invalid mode.
    /// </summary>
    public enum HighLightMode
    { 
        INVALID = -1,
        ELEMENT = 0,          //highlighting is triggered by an element selection
        REFERENCE = 1         //highlighting is triggered by a picked reference
    };

    /// <summary>
    /// Each mode selects a different picking interaction; INVALID marks no pick in progress.
    /// </summary>
    public enum PickMode
    {
        INVALID = -1,
        ePickElementsByRectangle = 0,//框选图元
        ePickObjectPointElement = 1,//点选图元
        ePickRefer = 2,//拾取引用
        ePickObjectElement = 3,//拾取图元
        ePickPoint = 4,//拾点
        ePickFace = 5,//拾取面
        ePickDwgBlock = 6,//拾取CAD块
        ePickDwgLine = 7,//拾取CAD线
        
    }

    /// <summary>
    /// Numbering starts at 1, so a zero-initialized value matches no fitting kind; eOtherFitting
    /// catches anything unlisted.
    /// </summary>
    public enum HWConnectorType
    {
        EqualDiameterElbow = 1,
        NoEqualDiameterElbow,
        EqualDiameterTee,
        MainEqualDiameterTee,
        NoEqualDiameterTee,
        EqualDiameterCross,
        MainEqualDiameterCross,
        NoEqualDiameterCross,
        Sprinkler_Up,
        Sprinkler_Down,
        eOtherFitting
    }
}
