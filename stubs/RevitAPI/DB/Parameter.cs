// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Parameter, a value kept in memory. A parameter made
// with StorageType.None takes the storage type of the first value set. A datum's DATUM_TEXT is its name, an element's
// ELEM_FAMILY_AND_TYPE_PARAM its type, the INSTANCE_FREE_HOST_OFFSET_PARAM of an instance at a point its height above
// its level (a column stands by its base offset instead).
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public class Parameter
    {
        private object value;

        public Parameter(Element element, Definition definition, StorageType storageType = StorageType.None)
        {
            Element = element;
            Definition = definition;
            StorageType = storageType;
        }

        public Element Element { get; }

        internal Parameter CopyFor(Element element) =>
            new Parameter(element, Definition, StorageType) { value = value, IsReadOnly = IsReadOnly };
        public Definition Definition { get; }
        public StorageType StorageType { get; private set; }
        public bool IsReadOnly { get; set; }
        public bool HasValue => value != null;
        /// <summary>The stand-in keeps no unit types for parameters: like Revit for a parameter without units, it throws.</summary>
        public DisplayUnitType DisplayUnitType =>
            throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter has no display unit.");

        public double AsDouble() => value is double d ? d : value is int i ? i : 0.0;
        public int AsInteger() => value is int i ? i : 0;
        public string AsString() => value as string;
        public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;
        public string AsValueString() =>
            value is double d ? d.ToString(CultureInfo.InvariantCulture) : value is ElementId id ? id.ToString() : value?.ToString();

        public bool Set(double v) => Store(StorageType.Double, v);
        public bool Set(int v) => Store(StorageType.Integer, v);
        public bool Set(string v) => Store(StorageType.String, v);
        public bool Set(ElementId v) => Store(StorageType.ElementId, v);

        private bool Store(StorageType type, object v)
        {
            if (IsReadOnly) return false;
            if (StorageType == StorageType.None) StorageType = type;
            else if (StorageType == StorageType.Double && type == StorageType.Integer) v = (double)(int)v;
            else if (StorageType != type) return false;
            value = v;
            // As in Revit, a datum's name and an element's type are these parameters.
            BuiltInParameter builtIn = (Definition as InternalDefinition)?.BuiltInParameter ?? BuiltInParameter.INVALID;
            if (builtIn == BuiltInParameter.DATUM_TEXT && Element is DatumPlane) Element.Name = (string)v;
            if (builtIn == BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM && Element != null) Element.ChangeTypeId((ElementId)v);
            if (builtIn == BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM && Element is FamilyInstance fi && fi.StructuralType != Structure.StructuralType.Column
                && fi.Location is LocationPoint lp && fi.Document?.GetElement(fi.LevelId) is Level level)
                lp.Point = new XYZ(lp.Point.X, lp.Point.Y, level.Elevation + AsDouble());
            Element?.Document?.OpenTransaction?.Modified.Add(Element.Id);
            return true;
        }
    }
}
