// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FamilyParameter, a parameter of a family document.
namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Revit's class also has Formula and IsShared; this stub doesn't.
    /// </summary>
    public class FamilyParameter
    {
        internal FamilyParameter(Definition definition, bool isInstance, int id)
        {
            Id = new ElementId(id);
            Definition = definition;
            IsInstance = isInstance;
        }

        public ElementId Id { get; }
        public Definition Definition { get; }
        public bool IsInstance { get; }
        public StorageType StorageType => Definition.StorageType;
        public ParameterSet AssociatedParameters { get; } = new ParameterSet();
    }
}
