// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Architecture.StairsPathType.
namespace Autodesk.Revit.DB.Architecture
{
    public class StairsPathType : ElementType
    {
        public StairsPathType(Document document) : base(document) { }

        public StairsPathDirection StairsPathDirection { get; set; } = StairsPathDirection.AutomaticUpDown;
    }
}
