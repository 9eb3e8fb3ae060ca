// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.TypeBinding, a binding to the types of some categories.
namespace Autodesk.Revit.DB
{
    public class TypeBinding : ElementBinding
    {
        public TypeBinding(CategorySet categories) : base(categories) { }
    }
}
