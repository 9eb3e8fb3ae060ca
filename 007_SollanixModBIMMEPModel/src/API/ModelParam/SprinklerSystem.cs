/*
 * Carries every setting for a whole sprinkler system in one object. It holds pipe system and
 * symbol names with a pipe offset, per-pipe parameters and connector points. It also holds two
 * sprinkler symbol-and-offset pairs, the second for the downward variant, and the sprinkler
 * positions. It holds data only: the constructor copies its eleven arguments into the matching
 * fields and does nothing else.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    /// <summary>
    /// 整个喷淋系统
    /// </summary>
    public class SprinklerSystem
    {
        /// <summary>
        /// 系统名
        /// </summary>
        public string _Name;

        /// <summary>
        /// 管线系统类型
        /// </summary>
        public string _SystemTypeName;

        /// <summary>
        /// 管线符号名
        /// </summary>
        public string _PipeSymbolName;
        
        /// <summary>
        /// 管线偏移量
        /// </summary>
        public int _PipeOffset;

        /// <summary>
        /// 管线实例参数集合
        /// </summary>
        public PipeInstanceParam[] _MyPipeInstanceParam;

        /// <summary>
        /// 管线连接处的连接件位置
        /// </summary>
        public MyXYZ[] _MyConnectorPos;

        /// <summary>
        /// 喷淋符号名
        /// </summary>
        public string _SprinklerSymbolName;

        /// <summary>
        /// 喷淋标高偏移量
        /// </summary>
        public int _SprinklerOffset;

        /// <summary>
        /// 向下喷淋符号名
        /// </summary>
        public string _SprinklerSymbolName_Down;

        /// <summary>
        /// 向下喷淋标高偏移量
        /// </summary>
        public int _SprinklerOffset_Down;

        /// <summary>
        /// 喷淋位置集合
        /// </summary>
        public XYZ[] _MySprinklerPos;

        /// <summary>
        /// Argument order matters because several neighbouring arguments share a type. The pipe
        /// offset and both sprinkler offsets are int, and the three symbol names are strings, so
        /// swapped values compile without error and end up in the wrong fields.
        /// </summary>
        public SprinklerSystem(string strName,string typeName, string pipesymbolname, int pipeffset, PipeInstanceParam[] pipeInstanceParam,
            MyXYZ[] ConnectorPos,string sprinklerSymbolName,int sprinkleroffset, string sprinklerSymbolName_Down, int sprinkleroffset_Down, XYZ[] sprinklerPos)
        {
            _Name = strName;
            _SystemTypeName = typeName;
            _PipeSymbolName = pipesymbolname;
            _PipeOffset = pipeffset;
            _MyPipeInstanceParam = pipeInstanceParam;
            _MyConnectorPos = ConnectorPos;
            _SprinklerSymbolName = sprinklerSymbolName;
            _SprinklerOffset = sprinkleroffset;
            _SprinklerSymbolName_Down = sprinklerSymbolName_Down;
            _SprinklerOffset_Down = sprinkleroffset_Down;
            _MySprinklerPos = sprinklerPos;
        }

    }
}
