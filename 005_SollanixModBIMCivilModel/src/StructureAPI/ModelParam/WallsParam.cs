/*
 * Describes a set of walls along an array of Revit curves that share one name, symbol name, width,
 * top offset, structural flag and strConcreteLevel. The constructor stores the curve array by
 * reference and always sets _bUseSameNameFamilySymbol to false. Name returns _Name read-only.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class WallsParam
    {
        public bool _bUseSameNameFamilySymbol;
        // Fields
        public Curve[] _Curve;
        public string _Name;
        public string _strConcreteLevel;
        public bool _Structural;
        public string _SymbolName;
        public double _TopOffset;
        public double _Width;
        // Methods
        public WallsParam(Curve[] curve, string name, string symbolname, double width, double topOffset, bool structure,string strConcreteLevel)
        {
            this._Curve = curve;
            this._Name = name;
            this._SymbolName = symbolname;
            this._Width = width;
            this._TopOffset = topOffset;
            this._Structural = structure;
            this._strConcreteLevel = strConcreteLevel;
            _bUseSameNameFamilySymbol = false;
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
