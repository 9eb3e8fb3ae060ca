// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.GeometryInstance, a symbol's geometry placed by a transform.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement symbolGeometry;

        internal GeometryInstance(ElementType symbol, GeometryElement symbolGeometry, Transform transform)
        {
            Symbol = symbol;
            this.symbolGeometry = symbolGeometry;
            Transform = transform;
        }

        public ElementType Symbol { get; }
        public Transform Transform { get; }

        public GeometryElement GetSymbolGeometry() => symbolGeometry;
        public GeometryElement GetSymbolGeometry(Transform transform) => symbolGeometry.GetTransformed(transform);
        public GeometryElement GetInstanceGeometry() => symbolGeometry.GetTransformed(Transform);
        public GeometryElement GetInstanceGeometry(Transform transform) => symbolGeometry.GetTransformed(transform.Multiply(Transform));

        internal override IEnumerable<XYZ> Points() => GetInstanceGeometry().Points();
        internal override GeometryObject TransformedBy(Transform transform) => new GeometryInstance(Symbol, symbolGeometry, transform.Multiply(Transform));

        internal override GeometryObject WithReferences(ElementId owner)
        {
            foreach (GeometryObject o in symbolGeometry) o.WithReferences(owner);
            return this;
        }
    }
}
