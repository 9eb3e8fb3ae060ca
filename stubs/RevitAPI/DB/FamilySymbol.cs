// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.FamilySymbol, a type of a family. The stand-in reads no family
// files, so a symbol's geometry is whatever its maker gives it (none by default).
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class FamilySymbol : ElementType
    {
        public FamilySymbol(Document document) : base(document) { }

        public Family Family { get; set; }
        public bool IsActive { get; private set; }
        public void Activate() => IsActive = true;

        /// <summary>The symbol's own geometry, in its family's coordinates.</summary>
        public IList<GeometryObject> SymbolGeometry { get; } = new List<GeometryObject>();
    }
}
