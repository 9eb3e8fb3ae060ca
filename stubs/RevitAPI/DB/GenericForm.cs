// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.GenericForm, a solid or void form of a family.
namespace Autodesk.Revit.DB
{
    public class GenericForm : Element
    {
        public GenericForm(Document document) : base(document) { }

        public bool IsSolid { get; set; } = true;
    }
}
