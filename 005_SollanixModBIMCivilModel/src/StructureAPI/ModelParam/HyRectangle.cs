/*
 * Adds a length and a width to the name, depth and up height held by SymbolParam, copying them
 * unchanged.
 */
namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class HyRectangle : SymbolParam
    {
        // Fields
        public double _length;
        public double _width;
        // Methods
        public HyRectangle(string name, double depth, double upHeight, double length, double width)
            : base(name, depth, upHeight)
        {
            this._length = length;
            this._width = width;
        }
    }


}
