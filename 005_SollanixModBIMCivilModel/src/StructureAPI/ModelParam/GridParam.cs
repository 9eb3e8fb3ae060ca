/*
 * Describes one grid by name, a list of Revit curves and the integer _IsbHasBubble, all stored
 * unchanged by the constructor.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class GridParam
    {
        // Fields
        public List<Curve> _Curve;
        public int _IsbHasBubble;
        public string _Name;
        
        public GridParam(List<Curve> curve,string name,int IsbHasBubble)
        {
            this._Curve = curve;
            this._Name = name;
            this._IsbHasBubble = IsbHasBubble;
        }
    }


}
