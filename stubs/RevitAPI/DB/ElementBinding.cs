// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementBinding, a binding to the elements of some categories.
namespace Autodesk.Revit.DB
{
    public abstract class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories) { Categories = categories; }
        public CategorySet Categories { get; set; }
    }
}
