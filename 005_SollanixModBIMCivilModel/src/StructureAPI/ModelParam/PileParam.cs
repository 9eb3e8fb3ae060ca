/*
 * Extends an InstanceParam placement with an offset and strConcreteLevel, passing the point and
 * rotation on to the base constructor.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class PileParam : InstanceParam
    {
        // Fields
        public double _Offset;
        public string _strConcreteLevel;
        // Methods
        public PileParam(XYZ point, double rotate, double offset,string strConcreteLevel)
            : base(point, rotate)
        {
            this._Offset = offset;
            this._strConcreteLevel = strConcreteLevel;
        }
    }


}
