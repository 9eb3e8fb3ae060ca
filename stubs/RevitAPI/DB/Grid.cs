// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Grid, a grid line or arc; new grids are numbered one past the
// highest numbered grid, as Revit names them.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Grid : DatumPlane
    {
        public Grid(Document document) : base(document) { }

        public Curve Curve { get; internal set; }
        public bool IsCurved => Curve is Arc;

        public static Grid Create(Document document, Line line) => Add(document, line);
        public static Grid Create(Document document, Arc arc) => Add(document, arc);

        internal static Grid Add(Document document, Curve curve)
        {
            var grid = new Grid(document) { Curve = curve, Category = Category.GetCategory(document, BuiltInCategory.OST_Grids) };
            grid.TypeId = new FilteredElementCollector(document).OfClass(typeof(GridType)).FirstElementId();
            int next = document.Elements.OfType<Grid>().Select(g => int.TryParse(g.Name, out int n) ? n : 0).DefaultIfEmpty(0).Max() + 1;
            document.AddElement(grid);
            grid.Location = new Location { Owner = grid };
            grid.Name = next.ToString();
            return grid;
        }

        /// <summary>The heights the grid reaches: its line stays at the bottom height, the extent is kept.</summary>
        public void SetVerticalExtents(double bottom, double top)
        {
            Bottom = System.Math.Min(bottom, top);
            Top = System.Math.Max(bottom, top);
            Curve = Curve.CreateTransformed(Transform.CreateTranslation(new XYZ(0, 0, Bottom - Curve.GetEndPoint(0).Z)));
        }

        internal double Bottom { get; private set; }
        internal double Top { get; private set; }

        internal override void TransformBy(Transform transform) => Curve = Curve.CreateTransformed(transform);
    }
}
