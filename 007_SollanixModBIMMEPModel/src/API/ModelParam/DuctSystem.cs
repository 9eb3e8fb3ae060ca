/*
 * Holds the inputs for creating one set of segments, like CableTraySystem but with an extra system
 * type name. The constructor only stores its seven arguments, so the InstanceParam array and the
 * nested lists stay shared with the caller by reference.
 */
namespace Sollanix.ModBIM.MEPModel.API.ModelParam
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Duct体系
    /// </summary>
    public class DuctSystem
    {
        // Fields
        public List<List<int>> _IntListArr; // Int数组变量
        public InstanceParam[] _MyDuctInstanceParam; // 需要创建的结构体数组
        /// <summary>
        /// This count comes from the caller, and nothing here ties it to _IntListArr.Count.
        /// </summary>
        public int _nLinkListCount;
        public int _Offset; // 底标高参数
        public string _SymbolName; // 符号名
        public string _SystemName; // 系统名
        public string _SystemTypeName; // 系统类型名

        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DuctSystem(string SystemName, string SystemTypeName, string SymbolName, int Offset, InstanceParam[] MyDuctInstanceParam, List<List<int>> IntListArr, int nLinkListCount)
        {
            this._SystemName = SystemName;
            this._SystemTypeName = SystemTypeName;
            this._SymbolName = SymbolName;
            this._Offset = Offset;
            this._MyDuctInstanceParam = MyDuctInstanceParam;
            this._IntListArr = IntListArr;
            this._nLinkListCount = nLinkListCount;
        }
    }
}
