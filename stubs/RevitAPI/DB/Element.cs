// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Element. An element lives in a stand-in Document,
// which gives it an id; its parameters are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Element : IDisposable
    {
        private Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>();

        public Element(Document document) { Document = document; }

        public Document Document { get; internal set; }
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public string UniqueId => "stub-" + Id.IntegerValue;
        public virtual string Name { get; set; } = "";
        /// <summary>Set by the stand-in's Create calls and by tests that build a document.</summary>
        public Category Category { get; set; }
        public virtual Location Location { get; set; }
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        /// <summary>The element type; set by the stand-in's Create calls.</summary>
        public ElementId TypeId { get; set; } = ElementId.InvalidElementId;
        public bool IsValidObject => Document != null && Document.GetElement(Id) == this;
        public ParameterSet Parameters
        {
            get
            {
                AddBoundParameters();
                var set = new ParameterSet();
                foreach (Parameter p in parameters.Values) set.Insert(p);
                return set;
            }
        }

        public ElementId GetTypeId() => TypeId;
        /// <summary>The view that owns a view-specific element (annotations, detail lines); invalid for model elements.</summary>
        public ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;
        public bool ViewSpecific => OwnerViewId != ElementId.InvalidElementId;

        /// <summary>The element's geometry as the stand-in builds it from its location, type and parameters (none by default).</summary>
        internal virtual IEnumerable<GeometryObject> BuildGeometry(Options options) => Enumerable.Empty<GeometryObject>();

        /// <summary>
        /// The element's geometry: its own, less the volumes of the elements that cut it in a geometry join and of the
        /// openings it hosts.
        /// </summary>
        public GeometryElement get_Geometry(Options options)
        {
            List<GeometryObject> objects = BuildGeometry(options).ToList();
            if (Document != null && objects.OfType<Solid>().Any())
            {
                var cutters = Document.Joins.Where(j => j.Cut == Id).Select(j => Document.GetElement(j.Cutting)).Where(e => e != null)
                    .SelectMany(e => e.BuildGeometry(options).OfType<Solid>())
                    .Concat(Document.VoidCuts.Where(j => j.Cut == Id).Select(j => Document.GetElement(j.Cutting)).Where(e => e != null)
                        .SelectMany(e => e.BuildGeometry(options)).SelectMany(o => o is GeometryInstance gi ? gi.GetInstanceGeometry() : (IEnumerable<GeometryObject>)new[] { o })
                        .OfType<Solid>())
                    .Concat(Document.Elements.OfType<Opening>().Where(o => o.Host == this).Select(o => o.CutSolid()).Where(c => c != null))
                    .ToList();
                if (cutters.Count > 0)
                    objects = objects.Select(o => o is Solid s ? cutters.Aggregate(s, (acc, c) => SolidBoolean.Execute(acc, c, BooleanOperationsType.Difference)) : o).ToList();
            }
            var geometry = new GeometryElement(objects.Select(o => o.WithReferences(Id)));
            return geometry.Any() ? geometry : null;
        }

        /// <summary>The box around the element's geometry, or around its location when it has none; null when it has neither.</summary>
        public virtual BoundingBoxXYZ get_BoundingBox(View view)
        {
            BoundingBoxXYZ box = BoundingBoxXYZ.Around(BuildGeometry(new Options()).SelectMany(o => o.Points()));
            if (box != null) return box;
            if (Location is LocationPoint lp) return BoundingBoxXYZ.Around(new[] { lp.Point });
            if (Location is LocationCurve lc) return BoundingBoxXYZ.Around(lc.Curve.Tessellate());
            return null;
        }

        public GeometryObject GetGeometryObjectFromReference(Reference reference) =>
            reference?.ElementId == Id ? reference.GeometryObject : null;

        public bool IsHidden(View view) => view.HiddenElementIds.Contains(Id);
        /// <summary>A model element, or a view-specific one in its own view.</summary>
        public bool CanBeHidden(View view) => Category != null && !(this is View) && (!ViewSpecific || OwnerViewId == view.Id);

        /// <summary>The stand-in computes no structural analytical models.</summary>
        public Autodesk.Revit.DB.Structure.AnalyticalModel GetAnalyticalModel() => null;

        /// <summary>Built-in parameters exist on every stand-in element; they are made when first asked for.</summary>
        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            string key = "BIP:" + parameterId;
            if (!parameters.TryGetValue(key, out Parameter p))
                parameters[key] = p = new Parameter(this, new InternalDefinition(parameterId));
            return p;
        }

        public Parameter get_Parameter(Definition definition) =>
            definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID
                ? get_Parameter(d.BuiltInParameter)
                : AddBoundParametersThen(() => parameters.Values.FirstOrDefault(p => p.Definition == definition || p.Definition.Name == definition.Name));

        /// <summary>Gives an instance the parameters the document binds to its category.</summary>
        private void AddBoundParameters()
        {
            if (Document == null || this is ElementType) return;
            foreach (Definition d in Document.ParameterBindings.BoundTo(Category))
                if (!parameters.ContainsKey("DEF:" + d.Name))
                    parameters["DEF:" + d.Name] = new Parameter(this, d, d.StorageType);
        }

        public Parameter LookupParameter(string name) =>
            AddBoundParametersThen(() => parameters.Values.FirstOrDefault(p => p.Definition.Name == name));

        public IList<Parameter> GetParameters(string name) =>
            AddBoundParametersThen(() => parameters.Values.Where(p => p.Definition.Name == name).ToList());

        private T AddBoundParametersThen<T>(Func<T> query)
        {
            AddBoundParameters();
            return query();
        }

        /// <summary>Adds a named parameter to this element, as a binding or a family would in Revit.</summary>
        public Parameter AddParameter(string name, StorageType storageType)
        {
            var p = new Parameter(this, new InternalDefinition(name, BuiltInParameter.INVALID), storageType);
            parameters[name] = p;
            return p;
        }

        /// <summary>Moves the element's defining geometry (location, profiles) by the transform.</summary>
        internal virtual void TransformBy(Transform transform)
        {
            if (Location is LocationCurve lc) lc.Curve = lc.Curve.CreateTransformed(transform);
            else if (Location is LocationPoint lp)
            {
                lp.Point = transform.OfPoint(lp.Point);
                XYZ x = transform.OfVector(XYZ.BasisX);
                lp.Rotation += System.Math.Atan2(x.Y, x.X);
            }
        }

        /// <summary>A copy of the element, moved by the transform, added to the document.</summary>
        internal virtual Element CopyInto(Document document, Transform transform)
        {
            var copy = (Element)MemberwiseClone();
            copy.parameters = new Dictionary<string, Parameter>();
            foreach (KeyValuePair<string, Parameter> p in parameters) copy.parameters[p.Key] = p.Value.CopyFor(copy);
            copy.Location = Location is LocationCurve lc ? new LocationCurve(lc.Curve) : Location is LocationPoint lp
                ? new LocationPoint(lp.Point) { Rotation = lp.Rotation } : Location;
            copy.CopyOwnState();
            copy.TransformBy(transform);
            if (copy.Category != null && document != Document) copy.Category = Category.GetCategory(document, (BuiltInCategory)copy.Category.Id.IntegerValue);
            document.AddElement(copy);
            copy.Name = Name;
            return copy;
        }

        /// <summary>For a copy: replaces the state it would otherwise share with its original.</summary>
        internal virtual void CopyOwnState() { }

        public static ChangeType GetChangeTypeElementAddition() => new ChangeType(true, false, false);

        public void ChangeTypeId(ElementId typeId) => TypeId = typeId;

        public ParameterMap ParametersMap
        {
            get
            {
                AddBoundParameters();
                var map = new ParameterMap();
                foreach (Parameter p in parameters.Values) map.Insert(p.Definition.Name, p);
                return map;
            }
        }

        public void Dispose() { }
    }
}
