/*
 * Holds the inputs for creating one set of segments: names, an integer offset, an array of
 * InstanceParam and nested integer lists. The constructor only stores its arguments and keeps the
 * array and lists by reference.
 */
namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 电缆桥架模型创建
    /// </summary>
    public class CableTraySystem
    {
        // Fields
        public List<List<int>> _IntListArr; // 整形数组变量
        public InstanceParam[] _MyCableTrayInstanceParam; // 需要创建的结构体数组
        /// <summary>
        /// This count is passed in separately from _IntListArr, and nothing here checks it against
        /// that list's Count.
        /// </summary>
        public int _nLinkListCount;
        public int _Offset; // 偏移量
        public string _SymbolName; // 符号名
        public string _SystemName; // 系统名

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CableTraySystem(string SystemName, string SymbolName, int Offset, InstanceParam[] MyCableTrayInstanceParam, List<List<int>> IntListArr, int nLinkListCount)
        {
            this._SystemName = SystemName;
            this._SymbolName = SymbolName;
            this._Offset = Offset;
            this._MyCableTrayInstanceParam = MyCableTrayInstanceParam;
            this._IntListArr = IntListArr;
            this._nLinkListCount = nLinkListCount;
        }
    }
}
