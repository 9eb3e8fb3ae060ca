// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FamilyInstance, a placed family symbol: at a point (turned about Z)
// or along a curve (beams, braces, slanted columns); its geometry is its symbol's, placed by its transform.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class FamilyInstance : Instance
    {
        public FamilyInstance(Document document) : base(document) { }

        public FamilySymbol Symbol
        {
            get => Document?.GetElement(TypeId) as FamilySymbol;
            set => TypeId = value.Id;
        }

        public Element Host { get; internal set; }
        public Reference HostFace { get; internal set; }
        /// <summary>For fittings and other MEP families: the connectors (none for other families).</summary>
        public MEPModel MEPModel { get; internal set; }
        public StructuralType StructuralType { get; internal set; } = StructuralType.NonStructural;
        public bool HandFlipped { get; private set; }
        public bool FacingFlipped { get; private set; }
        public bool flipHand() { HandFlipped = !HandFlipped; return true; }
        public bool flipFacing() { FacingFlipped = !FacingFlipped; return true; }

        internal bool[] JoinDisallowedAtEnd { get; } = new bool[2];

        public XYZ HandOrientation => GetTransform().BasisX * (HandFlipped ? -1 : 1);
        public XYZ FacingOrientation => GetTransform().BasisY * (FacingFlipped ? -1 : 1);

        /// <summary>A column whose location line is not vertical.</summary>
        public bool IsSlantedColumn =>
            Location is LocationCurve lc && (Category?.Id == new ElementId(BuiltInCategory.OST_StructuralColumns) || Category?.Id == new ElementId(BuiltInCategory.OST_Columns))
            && !(lc.Curve is Line line && line.Direction.CrossProduct(XYZ.BasisZ).IsZeroLength());

        /// <summary>For an element along a curve: X along the curve from its start, Z up where the curve is not vertical.</summary>
        public override Transform GetTransform()
        {
            if (!(Location is LocationCurve lc)) return base.GetTransform();
            Transform d = lc.Curve.ComputeDerivatives(0, true);
            XYZ x = d.BasisX.Normalize();
            XYZ y = XYZ.BasisZ.CrossProduct(x);
            y = y.IsZeroLength() ? XYZ.BasisY : y.Normalize();
            var t = Transform.Identity;
            t.Origin = d.Origin;
            t.BasisX = x;
            t.BasisY = y;
            t.BasisZ = x.CrossProduct(y);
            return t;
        }

        /// <summary>The room the instance stands in.</summary>
        public Room Room => RoomAt(Point);

        /// <summary>For doors and windows: the room on the side the instance faces, and the one behind it.</summary>
        public Room ToRoom => Point == null ? null : RoomAt(Point + FacingOrientation * Depth);
        public Room FromRoom => Point == null ? null : RoomAt(Point - FacingOrientation * Depth);

        private XYZ Point => (Location as LocationPoint)?.Point ?? (Location as LocationCurve)?.Curve.Evaluate(0.5, true);
        private double Depth => ((Host as Wall)?.Width ?? 0) / 2 + 0.5;

        private Room RoomAt(XYZ p) => p == null ? null : Document?.Elements.OfType<Room>().FirstOrDefault(r => r.IsPointInRoom(p + new XYZ(0, 0, 1e-3)));

        /// <summary>The stand-in's families carry no swept profiles (it reads no family files).</summary>
        public bool HasSweptProfile() => false;
        public SweptProfile GetSweptProfile() => null;

        public GeometryElement GetOriginalGeometry(Options options) => new GeometryElement(Symbol?.SymbolGeometry ?? new List<GeometryObject>());

        internal override IEnumerable<GeometryObject> BuildGeometry(Options options)
        {
            if (Symbol == null || Symbol.SymbolGeometry.Count == 0) yield break;
            yield return new GeometryInstance(Symbol, GetOriginalGeometry(options), GetTransform());
        }
    }
}
