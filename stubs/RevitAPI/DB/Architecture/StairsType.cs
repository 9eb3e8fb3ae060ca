// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.StairsType.
namespace Autodesk.Revit.DB.Architecture
{
    public class StairsType : ElementType
    {
        public StairsType(Document document) : base(document) { }

        public StairsConstructionMethod ConstructionMethod { get; set; } = StairsConstructionMethod.Assembled;
    }
}
