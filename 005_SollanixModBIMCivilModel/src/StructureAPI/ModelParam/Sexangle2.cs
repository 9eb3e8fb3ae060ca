namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    /// <summary>
    /// Unlike Sexangle, this shape adds a leading _b taken from double_0, which shifts every later
    /// argument by one place.
    /// </summary>
    public class Sexangle2 : SymbolParam
    {
        // Fields
        public double _b;
        public double _b1;
        public double _b2;
        public double _b3;
        public double _h1;
        public double _h2;
        // Methods
        public Sexangle2(string name, double depth, double upheigth, double double_0, double double_1, double double_2, double double_3, double double_4, double double_5)
            : base(name, depth, upheigth)
        {
            this._b = double_0;
            this._b1 = double_1;
            this._b2 = double_2;
            this._b3 = double_3;
            this._h1 = double_4;
            this._h2 = double_5;
        }
    }


}
