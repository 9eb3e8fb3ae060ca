// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.BoundingBoxUV, a box in a face's surface coordinates.
namespace Autodesk.Revit.DB
{
    public class BoundingBoxUV
    {
        public BoundingBoxUV() { }
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV)
        {
            Min = new UV(minU, minV);
            Max = new UV(maxU, maxV);
        }

        public UV Min { get; set; } = UV.Zero;
        public UV Max { get; set; } = UV.Zero;
    }
}
