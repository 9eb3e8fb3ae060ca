// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.HostObjAttributes, the type of a host object, with the layer
// structure it is given (none by default). As in Revit, the structure is handed out and taken back as a copy.
namespace Autodesk.Revit.DB
{
    public class HostObjAttributes : ElementType
    {
        private CompoundStructure structure;

        public HostObjAttributes(Document document) : base(document) { }

        public CompoundStructure GetCompoundStructure() => structure?.Copy();
        public virtual void SetCompoundStructure(CompoundStructure structure) => this.structure = structure?.Copy();

        internal override void CopyOwnState() => structure = structure?.Copy();
    }
}
