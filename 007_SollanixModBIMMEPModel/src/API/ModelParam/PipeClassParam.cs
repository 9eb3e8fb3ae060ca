/*
 * Defines a base holder for pipe type settings (an integer diameter plus symbol and system names)
 * and two subclasses that pass those three values to the base constructor and add fields of their
 * own. The sprinkler variant adds one offset. The vertical variant adds a name and start and end
 * offsets. Each constructor only stores its arguments, with no checks.
 */
namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    /// <summary>
    /// 管线类型参数
    /// </summary>
    public class PipeClassParam
    {
        /// <summary>
        /// 管子直径
        /// </summary>
        public int _Diameter;

        /// <summary>
        /// 管子类型的名字
        /// </summary>
        public string _SymbolName;

        /// <summary>
        /// 系统类型的名字
        /// </summary>
        public string _SystemName;
        
        public PipeClassParam(int diameter, string symbolname, string systemname)
        {
            _Diameter = diameter;
            _SymbolName = symbolname;
            _SystemName = systemname;
        }
    }

    /// <summary>
    /// 喷淋管线类型参数
    /// </summary>
    public class SprPileClassParam : PipeClassParam
    {
        /// <summary>
        /// 偏移量
        /// </summary>
        public int _Offset;

        /// <summary>
        /// The endoffset argument is stored in _Offset. The base constructor runs first and sets
        /// the three shared fields.
        /// </summary>
        public SprPileClassParam(int diameter, string symbolname, string systemname,int endoffset) : base(diameter, symbolname, systemname)
        {
            _Offset = endoffset;
        }
    }

    public class VerPileClassParam : PipeClassParam
    {
        /// <summary>
        /// 立管的名字
        /// </summary>
        public string _Name;

        /// <summary>
        /// 立管起点偏移量
        /// </summary>
        public int _StartOffset;

        /// <summary>
        /// 立管终点偏移量
        /// </summary>
        public int _EndOffset;

        /// <summary>
        /// The start and end offsets are both int and sit next to each other, so swapping them
        /// compiles without error.
        /// </summary>
        public VerPileClassParam(int diameter, string symbolname, string systemname,string name,int startoffset,int endoffset) : base(diameter, symbolname, systemname)
        {
            _Name = name;
            _StartOffset = startoffset;
            _EndOffset = endoffset;
        }
    }
}
