// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.Family, a loaded family; its symbols are the FamilySymbols naming it.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Family : Element
    {
        public Family(Document document) : base(document) { }

        public Category FamilyCategory { get; set; }
        /// <summary>The family document the family was loaded from, if the stand-in has it.</summary>
        internal Document SourceDocument { get; set; }
        public ElementId FamilyCategoryId => FamilyCategory?.Id ?? ElementId.InvalidElementId;
        public FamilyPlacementType FamilyPlacementType { get; internal set; } = FamilyPlacementType.OneLevelBased;

        public ISet<ElementId> GetFamilySymbolIds() =>
            new HashSet<ElementId>(Document.Elements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
    }
}
