// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElevationMarker, a marker hosting up to four elevation views that
// look outward from its point: index 0 toward -X, 1 toward +Y, 2 toward +X, 3 toward -Y. Its views turn and move with it.
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElevationMarker : Element
    {
        private readonly ElementId[] views = new ElementId[4];
        private int scale;

        public ElevationMarker(Document document) : base(document) { }

        public static ElevationMarker CreateElevationMarker(Document document, ElementId viewFamilyTypeId, XYZ origin, int initialViewScale)
        {
            var marker = new ElevationMarker(document) { TypeId = viewFamilyTypeId, scale = initialViewScale };
            marker.Location = new MarkerLocation(marker, origin);
            marker.Category = Category.GetCategory(document, BuiltInCategory.OST_Elev);
            return document.AddElement(marker);
        }

        /// <summary>
        /// This stub ignores viewPlanId, while Revit throws unless it names a plan view.
        /// </summary>
        public ViewSection CreateElevation(Document document, ElementId viewPlanId, int index)
        {
            if (index < 0 || index > 3 || views[index] != null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The index is taken or out of range.");
            var location = (LocationPoint)Location;
            double angle = Math.PI - index * Math.PI / 2 + location.Rotation;
            XYZ look = new XYZ(Math.Cos(angle), Math.Sin(angle), 0);
            var box = new BoundingBoxXYZ { Min = new XYZ(-50, 0, 0), Max = new XYZ(50, 50, 50) };
            box.Transform.Origin = location.Point;
            box.Transform.BasisZ = -look;
            box.Transform.BasisY = XYZ.BasisZ;
            box.Transform.BasisX = XYZ.BasisZ.CrossProduct(-look);
            var view = View.Add(document, new ViewSection(document), ViewType.Elevation, TypeId, "Elevation");
            view.Scale = scale;
            view.Orient(box);
            views[index] = view.Id;
            return view;
        }

        /// <summary>Moving or turning the marker carries its views along.</summary>
        private class MarkerLocation : LocationPoint
        {
            private readonly ElevationMarker marker;

            public MarkerLocation(ElevationMarker marker, XYZ point) : base(point) { this.marker = marker; }

            public override bool Move(XYZ translation) => Apply(Transform.CreateTranslation(translation), () => base.Move(translation));
            public override bool Rotate(Line axis, double angle) =>
                Apply(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin), () => base.Rotate(axis, angle));

            private bool Apply(Transform t, Func<bool> moveSelf)
            {
                foreach (ElementId id in marker.views.Where(v => v != null))
                    if (marker.Document.GetElement(id) is View view)
                    {
                        var box = new BoundingBoxXYZ { Min = view.CropBox.Min, Max = view.CropBox.Max, Transform = t.Multiply(view.CropBox.Transform) };
                        view.Orient(box);
                    }
                return moveSelf();
            }
        }
    }
}
