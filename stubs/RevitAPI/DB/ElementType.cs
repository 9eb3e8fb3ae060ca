// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.ElementType.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ElementType : Element
    {
        public ElementType(Document document) : base(document) { }
        public string FamilyName { get; set; } = "";

        /// <summary>A copy of the type under a new name; throws when the name is not valid or a type of its kind (of a family: of its family) already has it.</summary>
        public virtual ElementType Duplicate(string name)
        {
            if (!NamingUtils.IsValidName(name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The name is not valid.");
            if (Document.Elements.Any(e => e.GetType() == GetType() && e.Name == name && (e as FamilySymbol)?.Family == (this as FamilySymbol)?.Family))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The name is already in use.");
            var copy = (ElementType)CopyInto(Document, Transform.Identity);
            copy.Name = name;
            return copy;
        }
    }
}
