/*
 * Holds the six dimensions of a C-shaped section on top of the name, depth and up height that the
 * SymbolParam base stores; the constructor copies each argument unchanged, with no checks.
 */
namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    /// <summary>
    /// C-shaped section: b1..b3 fill _b1.._b3 and h1..h3 fill _h1.._h3.
    /// </summary>
    public class CShape : SymbolParam
    {

        // Fields
        public double _b1;
        public double _b2;
        public double _b3;
        public double _h1;
        public double _h2;
        public double _h3;
        // Methods
        public CShape(string name, double depth, double upHeight, double b1, double b2, double b3, double h1, double h2, double h3)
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
