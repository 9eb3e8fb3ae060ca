// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.MEPCurve, the base of pipes, ducts, cable trays, conduits and
// wires: a run along its location line, with an end connector at each end, its size kept in its size parameters and
// a body swept along the line (round or rectangular).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class MEPCurve : Element
    {
        private ConnectorManager connectorManager;

        public MEPCurve(Document document) : base(document) { }

        internal virtual BuiltInParameter WidthParameter => BuiltInParameter.RBS_CURVE_WIDTH_PARAM;
        internal virtual BuiltInParameter HeightParameter => BuiltInParameter.RBS_CURVE_HEIGHT_PARAM;
        internal virtual BuiltInParameter DiameterParameter => BuiltInParameter.RBS_CURVE_DIAMETER_PARAM;
        internal virtual BuiltInParameter SystemTypeParameter => BuiltInParameter.INVALID;
        internal virtual Domain Domain => Domain.DomainUndefined;
        internal virtual ConnectorProfileType Shape => (Document?.GetElement(TypeId) as MEPCurveType)?.Shape ?? ConnectorProfileType.Round;

        public double Width
        {
            get => get_Parameter(WidthParameter).AsDouble();
            set => get_Parameter(WidthParameter).Set(value);
        }

        public double Height
        {
            get => get_Parameter(HeightParameter).AsDouble();
            set => get_Parameter(HeightParameter).Set(value);
        }

        /// <summary>As in Revit, only a round run has a diameter.</summary>
        public double Diameter
        {
            get => Shape == ConnectorProfileType.Round ? get_Parameter(DiameterParameter).AsDouble()
                : throw new Autodesk.Revit.Exceptions.InvalidOperationException("The run is not round.");
            set => get_Parameter(DiameterParameter).Set(value);
        }

        public Level ReferenceLevel
        {
            get => Document?.GetElement(get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM).AsElementId()) as Level;
            set
            {
                get_Parameter(BuiltInParameter.RBS_START_LEVEL_PARAM).Set(value.Id);
                LevelId = value.Id;
            }
        }

        private Curve Path => (Location as LocationCurve)?.Curve;

        /// <summary>Connector 0 at the start, looking back along the run; connector 1 at the end, looking ahead.</summary>
        public ConnectorManager ConnectorManager
        {
            get
            {
                if (connectorManager != null) return connectorManager;
                connectorManager = new ConnectorManager();
                connectorManager.Add(new Connector(this, 0, () => Path.GetEndPoint(0), () => -Path.ComputeDerivatives(0, true).BasisX.Normalize(),
                    () => Shape, Domain, ConnectorType.End));
                connectorManager.Add(new Connector(this, 1, () => Path.GetEndPoint(1), () => Path.ComputeDerivatives(1, true).BasisX.Normalize(),
                    () => Shape, Domain, ConnectorType.End));
                return connectorManager;
            }
        }

        /// <summary>The system of the run's system type.</summary>
        public MEPSystem MEPSystem
        {
            // This stub takes the first system in the document whose type matches the run's system
            // type, so all runs of one system type share one system; in Revit a run's system is
            // the one it actually belongs to, and several systems can share one type.
            get
            {
                if (SystemTypeParameter == BuiltInParameter.INVALID) return null;
                ElementId systemType = get_Parameter(SystemTypeParameter).AsElementId();
                return Document?.Elements.OfType<MEPSystem>().FirstOrDefault(s => s.TypeId == systemType);
            }
        }

        internal override void CopyOwnState() => connectorManager = null;

        /// <summary>Adds the run to the document, on the level, with its type and system type.</summary>
        internal static T Make<T>(Document document, T run, ElementId typeId, ElementId systemTypeId, ElementId levelId, XYZ start, XYZ end, BuiltInCategory category)
            where T : MEPCurve
        {
            run.TypeId = typeId;
            run.Location = new LocationCurve(Line.CreateBound(start, end));
            run.Category = Category.GetCategory(document, category);
            document.AddElement(run);
            if (document.GetElement(levelId) is Level level) run.ReferenceLevel = level;
            if (run.SystemTypeParameter != BuiltInParameter.INVALID && systemTypeId != null && systemTypeId != ElementId.InvalidElementId)
            {
                run.get_Parameter(run.SystemTypeParameter).Set(systemTypeId);
                if (run.MEPSystem == null)
                    document.AddElement(new MEPSystem(document) { TypeId = systemTypeId, Name = document.GetElement(systemTypeId)?.Name ?? "" });
            }
            return run;
        }

        internal override IEnumerable<GeometryObject> BuildGeometry(Options options)
        {
            if (!(Path is Line line)) yield break;
            XYZ d = line.Direction;
            XYZ x = d.CrossProduct(XYZ.BasisZ).IsZeroLength() ? XYZ.BasisX : XYZ.BasisZ.CrossProduct(d).Normalize();
            XYZ y = d.CrossProduct(x);
            XYZ o = line.GetEndPoint(0);
            var profile = new List<Curve>();
            if (Shape == ConnectorProfileType.Round)
            {
                double r = Diameter / 2;
                if (r <= 0) yield break;
                profile.Add(Arc.Create(o, r, 0, System.Math.PI, x, y));
                profile.Add(Arc.Create(o, r, System.Math.PI, 2 * System.Math.PI, x, y));
            }
            else
            {
                // Every shape that is not round, oval included, is swept here as a rectangle of
                // the width and height; Revit draws an oval duct as an oval.
                double w = Width / 2, h = Height / 2;
                if (w <= 0 || h <= 0) yield break;
                XYZ[] c = { o - x * w - y * h, o + x * w - y * h, o + x * w + y * h, o - x * w + y * h };
                for (int i = 0; i < 4; i++) profile.Add(Line.CreateBound(c[i], c[(i + 1) % 4]));
            }
            yield return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { CurveLoop.Create(profile) }, d, line.Length);
        }
    }
}
