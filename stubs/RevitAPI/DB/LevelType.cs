// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.LevelType, the type of a level.
namespace Autodesk.Revit.DB
{
    public class LevelType : ElementType
    {
        public LevelType(Document document) : base(document) { }
    }
}
