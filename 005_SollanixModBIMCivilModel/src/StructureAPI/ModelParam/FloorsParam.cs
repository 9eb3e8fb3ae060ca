/*
 * Describes a floor by name, symbol name, an array of TMPoint locations, a core width and a top
 * offset. The constructor copies each argument, and Name returns _Name read-only.
 */
namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class FloorsParam
    {
        // Fields
        public double _Corewidth;
        public TMPoint[] _Location;
        public string _Name;
        public string _SymbolName;
        public double _TopOffset;

        // Methods
        public FloorsParam(string name, string symbolName, TMPoint[] location, double coreWidth, double topoffset)
        {
            this._Name = name;
            this._SymbolName = symbolName;
            this._Location = location;
            this._Corewidth = coreWidth;
            this._TopOffset = topoffset;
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
