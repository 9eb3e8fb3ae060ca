// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.HostObjAttributes, the type of a host object, with the layer
// structure it is given (none by default).
namespace Autodesk.Revit.DB
{
    public class HostObjAttributes : ElementType
    {
        private CompoundStructure structure;

        public HostObjAttributes(Document document) : base(document) { }

        public CompoundStructure GetCompoundStructure() => structure;
        public void SetCompoundStructure(CompoundStructure structure) => this.structure = structure;
    }
}
