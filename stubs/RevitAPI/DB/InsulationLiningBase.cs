// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.InsulationLiningBase, the base of insulations and linings: a layer
// of a thickness around (or inside) a host run or fitting.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class InsulationLiningBase : Element
    {
        public InsulationLiningBase(Document document) : base(document) { }

        public ElementId HostElementId { get; internal set; } = ElementId.InvalidElementId;
        public double Thickness { get; set; }

        public static ICollection<ElementId> GetInsulationIds(Document document, ElementId hostElementId) =>
            document.Elements.OfType<InsulationLiningBase>().Where(i => i.HostElementId == hostElementId && !(i is Mechanical.DuctLining)).Select(i => i.Id).ToList();

        public static ICollection<ElementId> GetLiningIds(Document document, ElementId hostElementId) =>
            document.Elements.OfType<Mechanical.DuctLining>().Where(i => i.HostElementId == hostElementId).Select(i => i.Id).ToList();

        internal static T Make<T>(Document document, T layer, ElementId hostId, ElementId typeId, double thickness, BuiltInCategory category)
            where T : InsulationLiningBase
        {
            Element host = document.GetElement(hostId) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The host is not in the document.");
            layer.HostElementId = hostId;
            layer.TypeId = typeId;
            layer.Thickness = thickness;
            layer.LevelId = host.LevelId;
            layer.Category = Category.GetCategory(document, category);
            return document.AddElement(layer);
        }
    }
}
