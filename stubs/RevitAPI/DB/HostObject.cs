// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.HostObject, an element that can host others (walls, floors, roofs).
namespace Autodesk.Revit.DB
{
    public class HostObject : Element
    {
        public HostObject(Document document) : base(document) { }

        /// <summary>The elevation of the level the element stands on (0 without one).</summary>
        internal double LevelElevation(ElementId levelId) => (Document?.GetElement(levelId) as Level)?.Elevation ?? 0;
    }
}
