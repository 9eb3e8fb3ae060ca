/*
 * Carries the data for placing several doors or windows that share one name, symbol, size and
 * height. Each location is an XYZ in _Location, and the codes in _nDoorDirs, _nDoorType and
 * _nIsDoor are kept as parallel arrays. The constructor stores every argument the same way in all
 * branches; the branches differ only in the value they give isMen. _bUseSameNameFamilySymbol
 * always starts false, and Name exposes _Name read-only.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class DoorWindowsParam
    {
        // Fields

        public bool _bUseSameNameFamilySymbol;
        public string _CategoryName;
        public double _Heigth;
        public bool _IsInOrOut;
        /// <summary>
        /// Arrays are kept by reference, not copied, so later changes the caller makes to them show
        /// here.
        /// </summary>
        public XYZ[] _Location;
        public string _Name;
        public int[] _nDoorType;
        public int[] _nIsDoor;
        public int[] _nDoorDirs;
        public TMPoint _Size;
        public string _SymbolName;
        public bool isMen;
        // Methods
        public DoorWindowsParam(string name, string categoryName, string symbolName, XYZ[] location, TMPoint size, double height, bool isInorOut,int [] nDoorDirs,int [] nDoorType,int []nIsDoor)
        {
            // nIsDoor must not be null, because its Length is read first; an empty array goes to
            // the else branch and leaves isMen false.
            if (nIsDoor.Length!=0)
            {
               
                // Only the first code decides isMen for the whole set: a 1 gives false, and any
                // other value, such as 0 or 2, gives true, whatever the later entries hold.
                if (nIsDoor[0] == 1)
                {
                    isMen = false;
                    this._Name = name;
                    this._CategoryName = categoryName;
                    this._SymbolName = symbolName;
                    this._Location = location;
                    this._Size = size;
                    this._Heigth = height;
                    this._IsInOrOut = isInorOut;
                    this._nDoorDirs = nDoorDirs;
                    this._nDoorType = nDoorType;
                    this._nIsDoor = nIsDoor;
                    this._bUseSameNameFamilySymbol = false;
                }
                else
                {
                    isMen = true;
                    this._Name = name;
                    this._CategoryName = categoryName;
                    this._SymbolName = symbolName;
                    this._Location = location;
                    this._Size = size;
                    this._Heigth = height;
                    this._IsInOrOut = isInorOut;
                    this._nDoorDirs = nDoorDirs;
                    this._nDoorType = nDoorType;
                    this._nIsDoor = nIsDoor;
                    this._bUseSameNameFamilySymbol = false;
                }

              
            }

            else

            {
                isMen = false;
                this._Name = name;
                this._CategoryName = categoryName;
                this._SymbolName = symbolName;
                this._Location = location;
                this._Size = size;
                this._Heigth = height;
                this._IsInOrOut = isInorOut;
                this._nDoorDirs = nDoorDirs;
                this._nDoorType = nDoorType;
                this._nIsDoor = nIsDoor;
                this._bUseSameNameFamilySymbol = false;
            }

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
