// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Mechanical.Duct, a duct run shaped as its type says.
namespace Autodesk.Revit.DB.Mechanical
{
    public class Duct : MEPCurve
    {
        public Duct(Document document) : base(document) { }

        internal override BuiltInParameter SystemTypeParameter => BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM;
        internal override Domain Domain => Domain.DomainHvac;

        public DuctType DuctType
        {
            get => Document?.GetElement(TypeId) as DuctType;
            set => TypeId = value.Id;
        }

        public static Duct Create(Document document, ElementId systemTypeId, ElementId ductTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint) =>
            Make(document, new Duct(document), ductTypeId, systemTypeId, levelId, startPoint, endPoint, BuiltInCategory.OST_DuctCurves);
    }
}
