// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.View3D, a 3D view with an optional section box, which is an element
// of the category OST_SectionBox owned by the view.
namespace Autodesk.Revit.DB
{
    public class View3D : View
    {
        private BoundingBoxXYZ sectionBox;

        public View3D(Document document) : base(document) { }

        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            var view = Add(document, new View3D(document), ViewType.ThreeD, viewFamilyTypeId, "{3D}");
            // Seen from the south-east, above: the view direction points toward the viewer.
            view.ViewDirection = new XYZ(1, -1, 1).Normalize();
            view.RightDirection = new XYZ(1, 1, 0).Normalize();
            view.UpDirection = view.ViewDirection.CrossProduct(view.RightDirection).Normalize();
            return view;
        }

        /// <summary>The stand-in's 3D views are never locked.</summary>
        public bool IsLocked => false;

        /// <summary>Looks from the eye along the forward direction, with the up direction up.</summary>
        public void SetOrientation(ViewOrientation3D newViewOrientation3D)
        {
            Origin = newViewOrientation3D.EyePosition;
            UpDirection = newViewOrientation3D.UpDirection.Normalize();
            ViewDirection = -newViewOrientation3D.ForwardDirection.Normalize();
            RightDirection = UpDirection.CrossProduct(ViewDirection).Normalize();
        }

        /// <summary>The section box, or a box disabled and empty when there is none.</summary>
        public BoundingBoxXYZ GetSectionBox() => sectionBox ?? new BoundingBoxXYZ { Enabled = false };

        public void SetSectionBox(BoundingBoxXYZ boundingBox)
        {
            if (sectionBox == null)
                Document.AddElement(new Element(Document) { Category = Category.GetCategory(Document, BuiltInCategory.OST_SectionBox), OwnerViewId = Id });
            sectionBox = boundingBox;
        }
    }
}
