// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Connector, where an MEP element joins others: its point, outward
// direction (CoordinateSystem.BasisZ), shape and size; the connections are kept by the document.
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Connector
    {
        private readonly Func<XYZ> origin, direction;
        private readonly Func<ConnectorProfileType> shape;
        private double radius, width, height;

        internal Connector(Element owner, int id, Func<XYZ> origin, Func<XYZ> direction, Func<ConnectorProfileType> shape, Domain domain, ConnectorType type)
        {
            Owner = owner;
            Id = id;
            this.origin = origin;
            this.direction = direction;
            this.shape = shape;
            Domain = domain;
            ConnectorType = type;
        }

        public Element Owner { get; }
        public int Id { get; }
        public Domain Domain { get; }
        public ConnectorType ConnectorType { get; }
        public XYZ Origin => origin();
        public ConnectorProfileType Shape => shape();

        /// <summary>At the connector's point: Z points out of the element, X is horizontal where it can be.</summary>
        public Transform CoordinateSystem
        {
            get
            {
                var plane = new Plane(direction(), Origin);
                Transform t = Transform.Identity;
                t.Origin = Origin;
                t.BasisX = plane.XVec;
                t.BasisY = plane.YVec;
                t.BasisZ = plane.Normal;
                return t;
            }
        }

        /// <summary>The size follows the owning run; a fitting's connectors keep the size they were made with.</summary>
        public double Radius
        {
            get => Owner is MEPCurve c ? c.Diameter / 2 : radius;
            set { if (Owner is MEPCurve c) c.Diameter = value * 2; else radius = value; }
        }

        public double Width
        {
            get => Owner is MEPCurve c ? c.Width : width;
            set { if (Owner is MEPCurve c) c.Width = value; else width = value; }
        }

        public double Height
        {
            get => Owner is MEPCurve c ? c.Height : height;
            set { if (Owner is MEPCurve c) c.Height = value; else height = value; }
        }

        private Document Doc => Owner.Document;
        private bool Linked(Connector other) =>
            Doc.ConnectorLinks.Any(l => (l.A == Owner.Id && l.AIndex == Id && l.B == other.Owner.Id && l.BIndex == other.Id)
                                     || (l.B == Owner.Id && l.BIndex == Id && l.A == other.Owner.Id && l.AIndex == other.Id));

        public bool IsConnected => Doc.ConnectorLinks.Any(l => (l.A == Owner.Id && l.AIndex == Id) || (l.B == Owner.Id && l.BIndex == Id));
        public bool IsConnectedTo(Connector connector) => Linked(connector);

        /// <summary>The connectors joined to this one.</summary>
        public ConnectorSet AllRefs
        {
            get
            {
                var set = new ConnectorSet();
                foreach (var l in Doc.ConnectorLinks)
                {
                    if (l.A == Owner.Id && l.AIndex == Id) Add(set, l.B, l.BIndex);
                    else if (l.B == Owner.Id && l.BIndex == Id) Add(set, l.A, l.AIndex);
                }
                return set;
            }
        }

        private void Add(ConnectorSet set, ElementId owner, int index)
        {
            Connector c = ConnectorManager.Of(Doc.GetElement(owner))?.Lookup(index);
            if (c != null) set.Insert(c);
        }

        public void ConnectTo(Connector connector)
        {
            if (connector == null || connector.Owner.Id == Owner.Id) throw new Autodesk.Revit.Exceptions.ArgumentException("The connector cannot be joined to this one.");
            if (!Linked(connector)) Doc.ConnectorLinks.Add((Owner.Id, Id, connector.Owner.Id, connector.Id));
        }

        public void DisconnectFrom(Connector connector) =>
            Doc.ConnectorLinks.RemoveAll(l => (l.A == Owner.Id && l.AIndex == Id && l.B == connector.Owner.Id && l.BIndex == connector.Id)
                                           || (l.B == Owner.Id && l.BIndex == Id && l.A == connector.Owner.Id && l.AIndex == connector.Id));

        public MEPConnectorInfo GetMEPConnectorInfo() => new MEPConnectorInfo(this);
    }
}
