// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ViewFamilyType, the type of a view.
namespace Autodesk.Revit.DB
{
    public class ViewFamilyType : ElementType
    {
        public ViewFamilyType(Document document) : base(document) { }

        public ViewFamily ViewFamily { get; set; }
    }
}
