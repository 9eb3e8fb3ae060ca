/*
 * Holds the same six b and h dimensions as ZShape, with an identical constructor signature, so
 * only the type tells the two apart. Each argument is copied to its matching field.
 */
namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class ZShape2 : SymbolParam
    {
        // Fields
        public double _b1;
        public double _b2;
        public double _b3;
        public double _h1;
        public double _h2;
        public double _h3;
        // Methods
        public ZShape2(string name, double depth, double upHeight, double b1, double b2, double b3, double h1, double h2, double h3)
            : base(name, depth, upHeight)
        {
            this._b1 = b1;
            this._b2 = b2;
            this._b3 = b3;
            this._h1 = h1;
            this._h2 = h2;
            this._h3 = h3;
        }
    }


}
