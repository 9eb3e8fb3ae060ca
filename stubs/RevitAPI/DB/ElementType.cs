// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementType.
namespace Autodesk.Revit.DB
{
    public class ElementType : Element
    {
        public ElementType(Document document) : base(document) { }
        public string FamilyName { get; set; } = "";
    }
}
