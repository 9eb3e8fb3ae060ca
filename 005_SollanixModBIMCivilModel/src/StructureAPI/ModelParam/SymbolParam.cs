/*
 * Base for the shape classes, holding name, depth and up height; the empty constructor leaves them
 * null and zero.
 */
namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class SymbolParam
    {
        // Fields
        public double _Depth;
        public string _Name;
        public double _UpHeigth;
        // Methods
        public SymbolParam() { }
        public SymbolParam(string name, double depth, double upHeight)
        {
            this._Name = name;
            this._Depth = depth;
            this._UpHeigth = upHeight;
        }
    }


}
