// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ReferenceWithContext, a reference a ray hit and how far along the ray.
namespace Autodesk.Revit.DB
{
    public class ReferenceWithContext
    {
        private readonly Reference reference;

        internal ReferenceWithContext(Reference reference, double proximity)
        {
            this.reference = reference;
            Proximity = proximity;
        }

        public double Proximity { get; }
        public bool IsValidObject => reference != null;
        public Reference GetReference() => reference;
    }
}
