// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementReferenceType, what a reference points at.
namespace Autodesk.Revit.DB
{
    public enum ElementReferenceType
    {
        REFERENCE_TYPE_NONE = 0, REFERENCE_TYPE_LINEAR = 1, REFERENCE_TYPE_SURFACE = 2, REFERENCE_TYPE_MESH = 6,
    }
}
