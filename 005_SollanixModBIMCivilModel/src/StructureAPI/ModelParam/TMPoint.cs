namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
  /// <summary>
  /// A value type, so copies are independent; default(TMPoint) is (0, 0).
  /// </summary>
  public struct TMPoint
    {

        // Fields
        public double _X;
        public double _Y;


        // Methods
        public TMPoint(double double_0, double double_1)
        {
            this._X = double_0;
            this._Y = double_1;
        }
    }

}
