/*
 * Holds the inputs for placing one lintel: a Revit curve, the family type to place, and a width
 * and height, all stored unchanged by the constructor as public fields.
 */
namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    using System.Runtime.CompilerServices;
    using Autodesk.Revit.DB;

    public class CreateLintelData
    {
        public Curve _curve;
        public double _height;
        public FamilySymbol _symbol;
        public double _width;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CreateLintelData(Curve curve, FamilySymbol symbol, double width, double height)
        {
            this._curve = curve;
            this._symbol = symbol;
            this._width = width;
            this._height = height;
        }
    }
}
