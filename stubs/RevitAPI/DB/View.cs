// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.View, a view of the model: its kind, orientation, crop box,
// display settings and the elements hidden in it.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class View : Element
    {
        public View(Document document) : base(document) { }

        public bool IsTemplate { get; set; }
        public int Scale { get; set; } = 100;
        public ViewType ViewType { get; internal set; } = ViewType.Undefined;
        /// <summary>The level a plan view is associated with; null for other views.</summary>
        public Level GenLevel { get; internal set; }
        /// <summary>The kind of view and its name, as the project browser shows them ("FloorPlan: Level 1").</summary>
        public string Title => ViewType + ": " + Name;
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        public XYZ ViewDirection { get; internal set; } = XYZ.BasisZ;
        public XYZ UpDirection { get; internal set; } = XYZ.BasisY;
        public XYZ RightDirection { get; internal set; } = XYZ.BasisX;
        public BoundingBoxXYZ CropBox { get; set; } = new BoundingBoxXYZ();
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Coarse;
        public DisplayStyle DisplayStyle { get; set; } = DisplayStyle.Wireframe;

        internal HashSet<ElementId> HiddenElementIds { get; } = new HashSet<ElementId>();
        private readonly Dictionary<ElementId, OverrideGraphicSettings> overrides = new Dictionary<ElementId, OverrideGraphicSettings>();

        /// <summary>The name as shown in the project browser (Revit's older name for Name).</summary>
        public string ViewName
        {
            get => Name;
            set => Name = value;
        }

        public bool GetVisibility(Category category) => category.get_Visible(this);
        public void SetVisibility(Category category, bool visible) => category.set_Visible(this, visible);
        public void SetCategoryHidden(ElementId categoryId, bool hide) => Category.GetCategory(Document, (BuiltInCategory)categoryId.IntegerValue)?.set_Visible(this, !hide);
        public bool IsCategoryOverridable(ElementId categoryId) => categoryId != null && categoryId != ElementId.InvalidElementId && !(this is ViewSheet);

        public bool CanModifyDisplayStyle() => !(this is ViewSheet) && ViewType != ViewType.Schedule;

        public OverrideGraphicSettings GetElementOverrides(ElementId elementId) =>
            overrides.TryGetValue(elementId, out OverrideGraphicSettings o) ? new OverrideGraphicSettings(o) : new OverrideGraphicSettings();

        public void SetElementOverrides(ElementId elementId, OverrideGraphicSettings overrideGraphicSettings) =>
            overrides[elementId] = new OverrideGraphicSettings(overrideGraphicSettings);
        internal HashSet<ElementId> HiddenCategoryIds { get; } = new HashSet<ElementId>();

        public void HideElements(ICollection<ElementId> elementIds)
        {
            foreach (ElementId id in elementIds) HiddenElementIds.Add(id);
        }

        public void UnhideElements(ICollection<ElementId> elementIds)
        {
            foreach (ElementId id in elementIds) HiddenElementIds.Remove(id);
        }

        /// <summary>Sets the view's frame from a crop box: its transform's origin and axes (Z toward the viewer).</summary>
        internal void Orient(BoundingBoxXYZ box)
        {
            CropBox = box;
            Origin = box.Transform.Origin;
            RightDirection = box.Transform.BasisX;
            UpDirection = box.Transform.BasisY;
            ViewDirection = box.Transform.BasisZ;
        }

        internal static T Add<T>(Document document, T view, ViewType viewType, ElementId viewFamilyTypeId, string name) where T : View
        {
            view.ViewType = viewType;
            view.TypeId = viewFamilyTypeId;
            view.Category = Category.GetCategory(document, BuiltInCategory.OST_Views);
            document.AddElement(view);
            view.Name = name + " " + view.Id.IntegerValue;
            return view;
        }
    }
}
