/*
 * Groups a PileParam array that shares one SymbolParam, name, symbol name, offset and
 * strConcreteLevel. The constructor stores these, always sets _bUseSameNameFamilySymbol to false,
 * and Name returns _Name read-only.
 */
namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class PilesParam
    {
        public bool _bUseSameNameFamilySymbol;
        // Fields
        public string _Name;
        /// <summary>
        /// Each PileParam also carries its own _Offset and _strConcreteLevel, so these group values
        /// and the per-pile values can differ.
        /// </summary>
        public double _Offset;
        public PileParam[] _PileParam;
        public string _strConcreteLevel;
        public string _SymbolName;
        public SymbolParam _SymbolParam;
        // Methods
        public PilesParam(SymbolParam symbolparam, string name, string symbolname, double offset, PileParam[] pileParam,string strConcreteLevel)
        {
            this._SymbolParam = symbolparam;
            this._Name = name;
            this._SymbolName = symbolname;
            this._PileParam = pileParam;
            this._Offset = offset;
            this._strConcreteLevel = strConcreteLevel;
            this._bUseSameNameFamilySymbol = false;
        }
        public string Name
        {
            get
            {
                return this._Name;
            }
        }

    }


}
