/*
 * A value-type point of X and Y, so each copy is independent, unlike Revit's XYZ class.
 */
namespace Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam
{
  public struct TMPoint
    {

        // Fields
        public double _X;
        public double _Y;


        // Methods
        public TMPoint(double x, double y)
        {
            this._X = x;
            this._Y = y;
        }
    }

}
