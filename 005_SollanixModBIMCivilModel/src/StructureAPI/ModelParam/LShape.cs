namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
    /// <summary>
    /// L-shaped section: double_0, double_1 fill _b1, _b2 and double_2, double_3 fill _h1, _h2.
    /// </summary>
    public class LShape : SymbolParam
    {
        // Fields
        public double _b1;
        public double _b2;
        public double _h1;
        public double _h2;
        // Methods
        public LShape(string name, double depth, double upheigth, double double_0, double double_1, double double_2, double double_3)
            : base(name, depth, upheigth)
        {
            this._b1 = double_0;
            this._b2 = double_1;
            this._h1 = double_2;
            this._h2 = double_3;
        }
    }


}
