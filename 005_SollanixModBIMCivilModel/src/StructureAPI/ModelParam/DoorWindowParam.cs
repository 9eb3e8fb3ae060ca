/*
 * Carries the data for placing one door or window: names, a Revit XYZ location, a TMPoint size, a
 * height, the in/out flag and three integer codes. Each field is a public copy of its argument,
 * with no validation.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class DoorWindowParam
    {
        // Fields
        public string _CategoryName;
        public double _Heigth;
        public bool _IsInOrOut;
        public XYZ _Location;
        public string _Name;
        public int _nDoorType;
        public int _nIsDoor;
        public int _nDoorDir;
        public TMPoint _Size;
        public string _SymbolName;
        // Methods
        public DoorWindowParam(string name, string categoryName, string symbolName, XYZ location, TMPoint size, double height, bool isInorOut,int nDoorDir=0,int doorType=0,int nIsDoor=0)
        {
            this._Name = name;
            this._CategoryName = categoryName;
            this._SymbolName = symbolName;
            this._Location = location;
            this._Size = size;
            this._Heigth = height;
            this._IsInOrOut = isInorOut;
            // The three trailing codes default to 0, so callers may leave them out.
            this._nDoorDir = nDoorDir;
            this._nDoorType = doorType;
            this._nIsDoor = nIsDoor;
        }
    }


}
