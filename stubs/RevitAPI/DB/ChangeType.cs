// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ChangeType, the kind of change that triggers an updater.
namespace Autodesk.Revit.DB
{
    public class ChangeType
    {
        internal ChangeType(bool addition, bool modification, bool deletion)
        {
            Addition = addition;
            Modification = modification;
            Deletion = deletion;
        }

        internal bool Addition { get; }
        internal bool Modification { get; }
        internal bool Deletion { get; }
    }
}
