// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.InstanceBinding, a binding to the instances of some categories.
namespace Autodesk.Revit.DB
{
    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }
}
