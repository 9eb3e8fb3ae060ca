// Stand-in for Autodesk RevitAPI: Autodesk.Revit.DB.CompoundStructure, the layers of a wall, floor, roof or ceiling
// type, exterior first, with the core between the shell layers on either side.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class CompoundStructure
    {
        private List<CompoundStructureLayer> layers = new List<CompoundStructureLayer>();
        private int exteriorShell, interiorShell;

        public static CompoundStructure CreateSimpleCompoundStructure(IList<CompoundStructureLayer> layers)
        {
            var cs = new CompoundStructure();
            cs.SetLayers(layers);
            return cs;
        }

        internal CompoundStructure Copy() => new CompoundStructure
        {
            layers = layers.Select(l => l.Copy()).ToList(),
            exteriorShell = exteriorShell,
            interiorShell = interiorShell,
        };

        public IList<CompoundStructureLayer> GetLayers() => layers.Select(l => l.Copy()).ToList();

        public void SetLayers(IList<CompoundStructureLayer> newLayers)
        {
            layers = newLayers.Select((l, i) => new CompoundStructureLayer(l.Width, l.Function, l.MaterialId) { LayerId = i }).ToList();
            exteriorShell = interiorShell = 0;
        }

        public double GetWidth() => layers.Sum(l => l.Width);
        public double GetLayerWidth(int layerIdx) => layers[layerIdx].Width;
        public void SetLayerWidth(int layerIdx, double width) => layers[layerIdx].Width = width;
        public ElementId GetMaterialId(int layerIdx) => layers[layerIdx].MaterialId;
        public void SetMaterialId(int layerIdx, ElementId materialId) => layers[layerIdx].MaterialId = materialId;
        public int GetFirstCoreLayerIndex() => exteriorShell;
        public int GetLastCoreLayerIndex() => layers.Count - 1 - interiorShell;
        public bool IsCoreLayer(int layerIdx) => layerIdx >= GetFirstCoreLayerIndex() && layerIdx <= GetLastCoreLayerIndex();
    }
}
