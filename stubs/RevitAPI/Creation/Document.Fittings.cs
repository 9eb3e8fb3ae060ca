// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Creation.Document's MEP fittings. A fitting is the family symbol the
// first run's type names in its routing preferences for the size; it is placed where the runs meet (the runs are cut or
// extended to that point) with a connector joined to each run. Without such a symbol it fails, as in Revit.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public partial class Document
    {
        /// <summary>A duct between two points, on the level below the first; its system is the one ducts of the document use.</summary>
        public Duct NewDuct(XYZ point1, XYZ point2, MEPCurveType ductType) =>
            Duct.Create(Owner, DuctSystemType(), ductType.Id, LevelAt(point1)?.Id ?? ElementId.InvalidElementId, point1, point2);

        /// <summary>A duct from the point to the connector, joined to it.</summary>
        public Duct NewDuct(XYZ point, Connector connector, MEPCurveType ductType)
        {
            Duct duct = NewDuct(point, connector.Origin, ductType);
            duct.ConnectorManager.Lookup(1).ConnectTo(connector);
            return duct;
        }

        private ElementId DuctSystemType() =>
            Owner.Elements.OfType<Duct>().Select(d => d.get_Parameter(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM).AsElementId()).FirstOrDefault(id => id != ElementId.InvalidElementId)
            ?? new FilteredElementCollector(Owner).OfClass(typeof(MechanicalSystemType)).FirstElementId();

        private Level LevelAt(XYZ point) =>
            Owner.Elements.OfType<Level>().Where(l => l.Elevation <= point.Z + 1e-6).OrderByDescending(l => l.Elevation).FirstOrDefault()
            ?? Owner.Elements.OfType<Level>().OrderBy(l => l.Elevation).FirstOrDefault();

        public FamilyInstance NewElbowFitting(Connector connector1, Connector connector2) =>
            Fitting(RoutingPreferenceRuleGroupType.Elbows, PartType.Elbow, true, connector1, connector2);

        public FamilyInstance NewTeeFitting(Connector connector1, Connector connector2, Connector connector3) =>
            Fitting(RoutingPreferenceRuleGroupType.Junctions, PartType.Tee, true, connector1, connector2, connector3);

        public FamilyInstance NewCrossFitting(Connector connector1, Connector connector2, Connector connector3, Connector connector4) =>
            Fitting(RoutingPreferenceRuleGroupType.Crosses, PartType.Cross, true, connector1, connector2, connector3, connector4);

        public FamilyInstance NewTransitionFitting(Connector connector1, Connector connector2) =>
            Fitting(RoutingPreferenceRuleGroupType.Transitions, PartType.Transition, false, connector1, connector2);

        public FamilyInstance NewUnionFitting(Connector connector1, Connector connector2) =>
            Fitting(RoutingPreferenceRuleGroupType.Unions, PartType.Union, false, connector1, connector2);

        /// <summary>A tap from the connector's run onto the side of the main run, where the connector's line meets it.</summary>
        public FamilyInstance NewTakeoffFitting(Connector connector, MEPCurve curve)
        {
            var path = (Line)((LocationCurve)curve.Location).Curve;
            XYZ at = path.Project(connector.Origin).XYZPoint;
            FamilyInstance fitting = Place(RoutingPreferenceRuleGroupType.Junctions, PartType.TapPerpendicular, connector, at, new[] { connector });
            fitting.Host = curve;
            return fitting;
        }

        private FamilyInstance Fitting(RoutingPreferenceRuleGroupType group, PartType partType, bool meet, params Connector[] connectors)
        {
            XYZ at = meet ? MeetingPoint(connectors) : (connectors[0].Origin + connectors[1].Origin) / 2;
            if (meet)
                foreach (Connector c in connectors) Reach(c, at);
            return Place(group, partType, connectors[0], at, connectors);
        }

        private FamilyInstance Place(RoutingPreferenceRuleGroupType group, PartType partType, Connector primary, XYZ at, Connector[] connectors)
        {
            double size = primary.Shape == ConnectorProfileType.Round ? primary.Radius * 2 : System.Math.Max(primary.Width, primary.Height);
            var type = Owner.GetElement(primary.Owner.TypeId) as MEPCurveType;
            ElementId partId = type is Autodesk.Revit.DB.Electrical.CableTrayType trays ? trays.For(partType)?.Id : type?.RoutingPreferenceManager.PartFor(group, size);
            if (!(Owner.GetElement(partId ?? ElementId.InvalidElementId) is FamilySymbol symbol))
                throw new Autodesk.Revit.Exceptions.InvalidOperationException($"No {partType} fitting is set in the routing preferences.");
            if (!symbol.IsActive) symbol.Activate();
            FamilyInstance fitting = Place(symbol, new LocationPoint(at), Owner.GetElement(primary.Owner.LevelId) as Level, null, StructuralType.NonStructural);
            var model = new MEPModel();
            for (int i = 0; i < connectors.Length; i++)
            {
                Connector run = connectors[i];
                XYZ toward = -run.CoordinateSystem.BasisZ;
                XYZ origin = partType == PartType.Transition || partType == PartType.Union ? run.Origin : at;
                var own = new Connector(fitting, i, () => origin, () => toward, () => run.Shape, run.Domain, ConnectorType.End)
                    { Radius = run.Shape == ConnectorProfileType.Round ? run.Radius : 0, Width = run.Width, Height = run.Height };
                model.ConnectorManager.Add(own);
                own.ConnectTo(run);
            }
            fitting.MEPModel = model;
            return fitting;
        }

        /// <summary>Where the runs' lines meet (the nearest point between the first two when they miss).</summary>
        private static XYZ MeetingPoint(Connector[] connectors)
        {
            Line a = Carrier(connectors[0]);
            foreach (Connector c in connectors.Skip(1))
            {
                Line b = Carrier(c);
                if (a.Direction.CrossProduct(b.Direction).IsZeroLength()) continue;
                XYZ n = a.Direction.CrossProduct(b.Direction);
                XYZ w = b.Origin - a.Origin;
                double t = w.CrossProduct(b.Direction).DotProduct(n) / n.DotProduct(n);
                return a.Origin + a.Direction * t;
            }
            return connectors[0].Origin;
        }

        private static Line Carrier(Connector c) => Line.CreateUnbound(c.Origin, c.CoordinateSystem.BasisZ);

        /// <summary>Moves the run's end at the connector to the point.</summary>
        private static void Reach(Connector c, XYZ point)
        {
            if (!(c.Owner is MEPCurve run) || !(run.Location is LocationCurve lc) || c.Origin.IsAlmostEqualTo(point, 1e-9)) return;
            lc.Curve = c.Id == 0 ? Line.CreateBound(point, lc.Curve.GetEndPoint(1)) : Line.CreateBound(lc.Curve.GetEndPoint(0), point);
        }
    }
}
