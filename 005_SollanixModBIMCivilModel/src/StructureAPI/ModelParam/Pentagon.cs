namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    /// <summary>
    /// Pentagonal section with four widths but only three heights.
    /// </summary>
    public class Pentagon : SymbolParam
    {
        // Fields
        public double _b1;
        public double _b2;
        public double _b3;
        public double _b4;
        public double _h1;
        public double _h2;
        public double _h3;
        // Methods
        public Pentagon(string name, double depth, double upheigth, double double_0, double double_1, double double_2, double double_3, double double_4, double double_5, double double_6)
            : base(name, depth, upheigth)
        {
            this._b1 = double_0;
            this._b2 = double_1;
            this._b3 = double_2;
            this._b4 = double_3;
            this._h1 = double_4;
            this._h2 = double_5;
            this._h3 = double_6;
        }
    }


}
