namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    /// <summary>
    /// T-shaped section: three widths, then two heights, in argument order.
    /// </summary>
    public class TShape : SymbolParam
    {
        // Fields
        public double _b1;
        public double _b2;
        public double _b3;
        public double _h1;
        public double _h2;
        // Methods
        public TShape(string name, double depth, double upheigth, double double_0, double double_1, double double_2, double double_3, double double_4)
            : base(name, depth, upheigth)
        {
            this._b1 = double_0;
            this._b2 = double_1;
            this._b3 = double_2;
            this._h1 = double_3;
            this._h2 = double_4;
        }
    }


}
