/*
 * Describes one wall along a single Revit Curve, with name, symbol name, width, top offset, a
 * structural flag and strConcreteLevel, each stored as given. WallsParam holds the same data for
 * an array of curves.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class WallParam
    {
        // Fields
        public Curve _Curve;
        public string _Name;
        public string _strConcreteLevel;
        public bool _Structural;
        public string _SymbolName;
        public double _TopOffset;
        public double _Width;
        // Methods
        public WallParam(Curve curve, string name, string symbolname, double width, double topOffset, bool structure,string strConcreteLevel)
        {
            this._Curve = curve;
            this._Name = name;
            this._SymbolName = symbolname;
            this._Width = width;
            this._TopOffset = topOffset;
            this._Structural = structure;
            this._strConcreteLevel = strConcreteLevel;
        }

    }


}
