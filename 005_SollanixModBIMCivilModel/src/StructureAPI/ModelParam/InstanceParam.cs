/*
 * Holds one placement, a Revit XYZ point and a rotation, stored as given; PileParam extends it.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class InstanceParam
    {
        // Fields
        public XYZ _Location;
        public double _Rotate;
        // Methods
        public InstanceParam(XYZ point, double rotate)
        {
            this._Location = point;
            this._Rotate = rotate;
        }
    }


}
