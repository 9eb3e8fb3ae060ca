namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    /// <summary>
    /// L-shaped section: b1, b2 fill _b1, _b2 and h1, h2 fill _h1, _h2.
    /// </summary>
    public class LShape : SymbolParam
    {
        // Fields
        public double _b1;
        public double _b2;
        public double _h1;
        public double _h2;
        // Methods
        public LShape(string name, double depth, double upHeight, double b1, double b2, double h1, double h2)
            : base(name, depth, upHeight)
        {
            this._b1 = b1;
            this._b2 = b2;
            this._h1 = h1;
            this._h2 = h2;
        }
    }


}
