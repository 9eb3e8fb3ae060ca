// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.SlabEdge.
namespace Autodesk.Revit.DB
{
    public class SlabEdge : HostedSweep
    {
        public SlabEdge(Document document) : base(document) { }

        public SlabEdgeType SlabEdgeType
        {
            get => Document?.GetElement(TypeId) as SlabEdgeType;
            // A null value fails here with a NullReferenceException on value.Id, whereas Revit's
            // setter checks its argument and throws an ArgumentNullException.
            set => TypeId = value.Id;
        }
    }
}
