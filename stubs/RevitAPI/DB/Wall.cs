// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Wall, a wall along its location curve. Its body is the footprint
// (the curve offset by half the type's width each side) extruded from the base level plus WALL_BASE_OFFSET to the top
// level plus WALL_TOP_OFFSET, or by WALL_USER_HEIGHT_PARAM when it has no top level. Its name is its type's.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Wall : HostObject
    {
        public Wall(Document document) : base(document) { }

        public WallType WallType
        {
            get => Document?.GetElement(TypeId) as WallType;
            set => TypeId = value.Id;
        }

        public override string Name
        {
            get => WallType?.Name ?? base.Name;
            set => base.Name = value;
        }

        public double Width => WallType?.Width ?? 0;
        public bool IsStackedWall => WallType?.Kind == WallKind.Stacked;
        /// <summary>The stand-in makes no stacked walls, so no wall is a member of one.</summary>
        public bool IsStackedWallMember => false;
        /// <summary>
        /// Set only at creation: this stub has no Flip method, unlike Revit's Wall.
        /// </summary>
        public bool Flipped { get; private set; }

        /// <summary>The exterior side: to the left of the location curve (right when flipped), so that walls drawn clockwise face out.</summary>
        public XYZ Orientation
        {
            get
            {
                Curve c = ((LocationCurve)Location).Curve;
                XYZ tangent = c.ComputeDerivatives(0.5, true).BasisX.Normalize();
                XYZ left = XYZ.BasisZ.CrossProduct(tangent).Normalize();
                return Flipped ? -left : left;
            }
        }

        internal double BaseElevation =>
            LevelElevation(get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).AsElementId()) + get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble();

        internal double TopElevation
        {
            get
            {
                ElementId top = get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId();
                return Document?.GetElement(top) is Level level
                    ? level.Elevation + get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).AsDouble()
                    : BaseElevation + get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble();
            }
        }

        /// <summary>
        /// Uses the first wall type the collector finds, a 10-foot unconnected height and no base
        /// offset, where Revit uses the document's default wall type.
        /// </summary>
        public static Wall Create(Document document, Curve curve, ElementId levelId, bool structural) =>
            Create(document, curve, FirstWallType(document), levelId, 10, 0, false, structural);

        public static Wall Create(Document document, Curve curve, ElementId wallTypeId, ElementId levelId, double height, double offset, bool flip, bool structural)
        {
            var wall = new Wall(document) { TypeId = wallTypeId, LevelId = levelId, Location = new LocationCurve(curve), Flipped = flip };
            wall.Category = Category.GetCategory(document, BuiltInCategory.OST_Walls);
            // The location line: the wall centerline (0).
            wall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM).Set(0);
            wall.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT).Set(levelId);
            wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(offset);
            wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(ElementId.InvalidElementId);
            wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(0.0);
            wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).Set(height);
            wall.get_Parameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT).Set(structural ? 1 : 0);
            return document.AddElement(wall);
        }

        /// <summary>For a wall made from a profile: the vertical loop it is, and the side its exterior faces.</summary>
        internal List<Curve> Profile { get; private set; }
        private XYZ profileNormal;

        public static Wall Create(Document document, IList<Curve> profile, ElementId wallTypeId, ElementId levelId, bool structural) =>
            Create(document, profile, wallTypeId, levelId, structural, null);

        /// <summary>A wall whose elevation is the closed vertical profile; its location runs along the profile's bottom.</summary>
        public static Wall Create(Document document, IList<Curve> profile, ElementId wallTypeId, ElementId levelId, bool structural, XYZ normal)
        {
            CurveLoop loop = CurveLoop.Create(profile.ToList());
            Plane plane = loop.GetPlane();
            if (System.Math.Abs(plane.Normal.Z) > 1e-6) throw new Autodesk.Revit.Exceptions.ArgumentException("The profile is not vertical.");
            XYZ n = normal == null ? plane.Normal : (plane.Normal.DotProduct(normal) >= 0 ? plane.Normal : -plane.Normal);
            List<XYZ> pts = loop.Points();
            double zMin = pts.Min(p => p.Z), zMax = pts.Max(p => p.Z);
            XYZ along = XYZ.BasisZ.CrossProduct(n).Normalize() * -1;
            double a0 = pts.Min(p => p.DotProduct(along)), a1 = pts.Max(p => p.DotProduct(along));
            XYZ start = plane.Origin + along * (a0 - plane.Origin.DotProduct(along)), end = plane.Origin + along * (a1 - plane.Origin.DotProduct(along));
            Curve baseLine = Line.CreateBound(new XYZ(start.X, start.Y, zMin), new XYZ(end.X, end.Y, zMin));
            double baseElevation = (document.GetElement(levelId) as Level)?.Elevation ?? 0;
            Wall wall = Create(document, baseLine, wallTypeId, levelId, zMax - zMin, zMin - baseElevation, false, structural);
            wall.Profile = loop.ToList();
            wall.profileNormal = n;
            return wall;
        }

        /// <summary>The family instances the wall hosts, and its openings when asked.</summary>
        public IList<ElementId> FindInserts(bool addRectOpenings, bool includeShadows, bool includeEmbeddedWalls, bool includeSharedEmbeddedInserts) =>
            Document.Elements.Where(e => (e is FamilyInstance fi && fi.Host == this) || (addRectOpenings && e is Opening o && o.Host == this))
                .Select(e => e.Id).ToList();

        internal override void TransformBy(Transform transform)
        {
            base.TransformBy(transform);
            if (Profile == null) return;
            Profile = Profile.Select(c => c.CreateTransformed(transform)).ToList();
            profileNormal = transform.OfVector(profileNormal);
        }

        private static ElementId FirstWallType(Document document) =>
            new FilteredElementCollector(document).OfClass(typeof(WallType)).FirstElementId();

        /// <summary>
        /// The body is one plain extrusion, with no cuts for hosted doors, windows or openings and
        /// no joins with other walls, unlike Revit's wall geometry; a wall without a location curve
        /// or without a positive width yields nothing.
        /// </summary>
        internal override IEnumerable<GeometryObject> BuildGeometry(Options options)
        {
            if (!(Location is LocationCurve lc) || Width <= 0) yield break;
            if (Profile != null)
            {
                XYZ shift = profileNormal * (Width / 2);
                var face = CurveLoop.Create(Profile.Select(c => c.CreateTransformed(Transform.CreateTranslation(shift))).ToList());
                yield return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { face }, -profileNormal, Width);
                yield break;
            }
            double z0 = BaseElevation, z1 = TopElevation;
            if (z1 - z0 < 1e-6) yield break;
            Curve path = lc.Curve.CreateTransformed(Transform.CreateTranslation(new XYZ(0, 0, z0 - lc.Curve.GetEndPoint(0).Z)));
            var center = CurveLoop.Create(new List<Curve> { path });
            XYZ up = XYZ.BasisZ;
            Curve right = CurveLoop.CreateViaOffset(center, Width / 2, up).First();
            Curve left = CurveLoop.CreateViaOffset(center, -Width / 2, up).First();
            var footprint = CurveLoop.Create(new List<Curve>
            {
                right, Line.CreateBound(right.GetEndPoint(1), left.GetEndPoint(1)),
                left.CreateReversed(), Line.CreateBound(left.GetEndPoint(0), right.GetEndPoint(0)),
            });
            yield return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { footprint }, up, z1 - z0);
        }
    }
}
