// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Floor, a slab: its profile extruded downward by the type's
// thickness (its layers', or FLOOR_ATTR_DEFAULT_THICKNESS_PARAM without layers) from its level's elevation plus
// FLOOR_HEIGHTABOVELEVEL_PARAM.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Floor : HostObject
    {
        public Floor(Document document) : base(document) { }

        /// <summary>The boundary loops given when the floor was made (outer first).</summary>
        internal List<CurveLoop> Profile { get; set; } = new List<CurveLoop>();

        public FloorType FloorType
        {
            get => Document?.GetElement(TypeId) as FloorType;
            set => TypeId = value.Id;
        }

        /// <summary>As in Revit, a floor bears its type's name.</summary>
        public override string Name { get => FloorType?.Name ?? base.Name; set => base.Name = value; }

        internal double TopElevation => LevelElevation(LevelId) + get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsDouble();

        internal override void TransformBy(Transform transform) =>
            Profile = Profile.Select(l => CurveLoop.CreateViaTransform(l, transform)).ToList();

        internal override IEnumerable<GeometryObject> BuildGeometry(Options options)
        {
            double thickness = FloorType?.GetCompoundStructure()?.GetWidth() ?? FloorType?.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM).AsDouble() ?? 0;
            if (Profile.Count == 0 || thickness <= 0) yield break;
            double z = TopElevation;
            var loops = Profile.Select(l => CurveLoop.CreateViaTransform(l, Transform.CreateTranslation(new XYZ(0, 0, z - l.First().GetEndPoint(0).Z)))).ToList();
            yield return GeometryCreationUtilities.CreateExtrusionGeometry(loops, -XYZ.BasisZ, thickness);
        }
    }
}
