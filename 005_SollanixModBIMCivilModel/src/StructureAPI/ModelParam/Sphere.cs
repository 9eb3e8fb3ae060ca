/*
 * Adds only a radius to the name, depth and up height held in SymbolParam.
 */
namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class Sphere : SymbolParam
    {
        // Fields
        public double _radius;
        // Methods
        public Sphere(string name, double depth, double upHeight, double radius)
            : base(name, depth, upHeight)
        {
            this._radius = radius;
        }
    }


}
