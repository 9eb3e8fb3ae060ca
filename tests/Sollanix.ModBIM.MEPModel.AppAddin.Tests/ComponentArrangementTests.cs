/*
 * Builds a document holding a foundation family symbol and an import instance with three 600 mm
 * square blocks, two of one block type and one of another. The test then has the component
 * arrangement view model arrange on a pick inside the first block. A family instance must land on
 * each block of the picked type at the pick's offset from that block's corner, and none on the
 * third block.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Sollanix.ModBIM.MEPModel.Utils.Geometry;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Xunit;

namespace Sollanix.ModBIM.MEPModel.AppAddin.Tests
{
    public class ComponentArrangementTests
    {
        /// <summary>
        /// Converts millimetres to Revit internal units and places the point at z = 0.
        /// </summary>
        private static XYZ Mm(double x, double y) => new XYZ(MathTool.mmToRevit(x), MathTool.mmToRevit(y), 0);

        /// <summary>A square block of the size, its origin at its corner.</summary>
        private static List<GeometryObject> Square(double size) => new List<GeometryObject>
        {
            Line.CreateBound(Mm(0, 0), Mm(size, 0)), Line.CreateBound(Mm(size, 0), Mm(size, size)),
            Line.CreateBound(Mm(size, size), Mm(0, size)), Line.CreateBound(Mm(0, size), Mm(0, 0)),
        };

        [Fact]
        public void ArrangementOnABlock_PlacesTheFamilyOnEveryBlockOfThatName()
        {
            Settings.Fresh<ComponentArrangementConfig>();
            var s = new StandIn();
            var t = new Transaction(s.Doc, "test");
            t.Start();
            FamilySymbol symbol = s.Symbol(BuiltInCategory.OST_StructuralFoundation, "设备基础", "600x600");
            symbol.Family.FamilyCategory.Name = "结构基础";
            var drawing = s.Doc.AddElement(new ImportInstance(s.Doc));
            var block = s.Doc.AddElement(new ElementType(s.Doc) { Name = "基础" });
            var other = s.Doc.AddElement(new ElementType(s.Doc) { Name = "柱" });
            // The two blocks of the picked type have their corners at (1000, 1000) and (5000,
            // 1000).
            foreach (var at in new[] { Mm(1000, 1000), Mm(5000, 1000) })
                drawing.AddBlock(block, Square(600), Transform.CreateTranslation(at));
            // The only block of the other type sits at (9000, 1000), so it must get no instance.
            drawing.AddBlock(other, Square(600), Transform.CreateTranslation(Mm(9000, 1000)));
            t.Commit();

            var vm = new ComponentArrangementViewModel("MEP-构件布置", "MEP-构件布置", s.Doc, s.UiApp);
            Assert.Equal("建筑专业", vm.SelectCompType);
            Assert.Same(symbol, vm.SelectFamilySymbol);
            vm.SelectFzTypeStr = "任意";
            // The pick at (1300, 1300) is 300 mm along each axis from the first block's corner at
            // (1000, 1000). The same offset from the second corner at (5000, 1000) gives (5300,
            // 1300).
            vm.ArrangementComponent(drawing, new Reference(drawing, Mm(1300, 1300)));

            // Instances are ordered by x, so the one on the first block comes first.
            var placed = s.All<FamilyInstance>().Select(f => ((LocationPoint)f.Location).Point).OrderBy(p => p.X).ToArray();
            // Two instances, not three: the third block belongs to the other type.
            Assert.Equal(2, placed.Length);
            Assert.True(placed[0].IsAlmostEqualTo(Mm(1300, 1300), 1e-6) && placed[1].IsAlmostEqualTo(Mm(5300, 1300), 1e-6));
        }
    }
}
