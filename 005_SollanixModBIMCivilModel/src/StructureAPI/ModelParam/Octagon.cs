/*
 * Adds four b and four h dimensions to the SymbolParam base. Each argument goes to the field with
 * the same index, from b1 into _b1 up to h4 into _h4, without checks.
 */
namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    public class Octagon : SymbolParam
    {
        // Fields
        public double _b1;
        public double _b2;
        public double _b3;
        public double _b4;
        public double _h1;
        public double _h2;
        public double _h3;

        public double _h4;
        // Methods
        public Octagon(string name, double depth, double upHeight, double b1, double b2, double b3, double b4, double h1, double h2, double h3, double h4)
            : base(name, depth, upHeight)
        {
            this._b1 = b1;
            this._b2 = b2;
            this._b3 = b3;
            this._b4 = b4;
            this._h1 = h1;
            this._h2 = h2;
            this._h3 = h3;
            this._h4 = h4;
        }
    }


}
