/*
 * Feeds hand-built unmanaged blocks into DllDataToCSharp and checks the Revit curves and model
 * parameters that come out, along with the converters going from Revit curves back to blocks.
 * Blocks are contiguous struct arrays written with Marshal. Coordinates go in as millimetres and
 * are compared in feet through Mm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.StructureAPI.DataType;
using Sollanix.ModBIM.CivilModel.StructureAPI.DllInterface;
using Sollanix.ModBIM.CivilModel.StructureAPI.ModelParam;
using Xunit;
using ExportColumnParam = Sollanix.ModBIM.CivilModel.StructureAPI.DataType.ColumnParam;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    /// <summary>What the recognition engines fill (in millimetres), turned into model parameters (in feet).</summary>
    public class ExportDataTests
    {
        /// <summary>
        /// Feet per millimetre: 1000 mm is 1000 / 304.8, about 3.2808 ft.
        /// </summary>
        private const double Mm = 1 / 304.8;

        /// <summary>
        /// Writes each item at a stride of SizeOf&lt;T&gt; into one fresh unmanaged block. At least
        /// one byte is allocated, so an empty list still yields a usable pointer.
        /// </summary>
        private static IntPtr Block<T>(IList<T> items) where T : struct
        {
            int size = Marshal.SizeOf<T>();
            IntPtr block = Marshal.AllocHGlobal(Math.Max(1, items.Count * size));
            for (int i = 0; i < items.Count; i++)
                Marshal.StructureToPtr(items[i], block + i * size, false);
            return block;
        }

        /// <summary>
        /// Copies the given values into the first slots of the ten-slot param array, leaving the
        /// rest zero; more than ten values would make CopyTo throw.
        /// </summary>
        private static ExportColumnParam Size(params double[] values)
        {
            var param = new double[10];
            values.CopyTo(param, 0);
            return new ExportColumnParam { param = param };
        }

        [Fact]
        public void AnOutlineOfLinesAndArcs_BecomesOneHeadToTailLoop()
        {
            // A 1000 x 1000 mm outline whose second side arrives reversed, and a half circle closing it.
            var lines = new[]
            {
                new LineExport { X1 = 0, Y1 = 0, X2 = 1000, Y2 = 0 },
                new LineExport { X1 = 1000, Y1 = 1000, X2 = 1000, Y2 = 0 },
                new LineExport { X1 = 1000, Y1 = 1000, X2 = 0, Y2 = 1000 },
            };
            // A half circle about (0,500) with radius 500, from π/2 to 3π/2, runs from (0,1000)
            // through (-500,500) to (0,0), closing the outline.
            var arcs = new[] { new ArcExport { CenterX = 0, CenterY = 500, Radius = 500, StartAngle = Math.PI / 2, EndAngle = 3 * Math.PI / 2 } };
            // lineOrarc sets the order of the pieces, with 1 for a line and 0 for an arc, so three
            // lines come before the arc, agreeing with lineSize 3 and arcSize 1.
            var outline = new Curve4C
            {
                lineSize = 3, arcSize = 1,
                lineOrarc = Block(new byte[] { 1, 1, 1, 0 }), line = Block(lines), arc = Block(arcs),
            };

            CurveArray loop = DllDataToCSharp.Curve4CToCurve(outline, out XYZ insertPoint).get_Item(0);

            Assert.Equal(4, loop.Size);
            for (int i = 0; i < 4; i++)
                Assert.True(loop.get_Item(i).GetEndPoint(1).IsAlmostEqualTo(loop.get_Item((i + 1) % 4).GetEndPoint(0)));
            Assert.IsType<Arc>(loop.get_Item(3));
            // The turned side now starts at (1000,0) mm, expressed in feet.
            Assert.True(new XYZ(1000 * Mm, 0, 0).IsAlmostEqualTo(loop.get_Item(1).GetEndPoint(0)));
            // (500,500) mm is the middle of the 0 to 1000 square; the arc's bulge out to x = -500
            // does not shift the insert point.
            Assert.True(new XYZ(500 * Mm, 500 * Mm, 0).IsAlmostEqualTo(insertPoint));
        }

        [Fact]
        public void ACurveNeitherLineNorArc_IsLeftOutOfTheEngineBlock()
        {
            // The helix is neither a line nor an arc, so only the half-circle arc should be
            // carried into the block.
            var curves = new List<Curve>
            {
                CylindricalHelix.Create(XYZ.Zero, 500 * Mm, XYZ.BasisX, XYZ.BasisZ, 1.0, 0, Math.PI),
                Arc.Create(new XYZ(0, 500 * Mm, 0), 500 * Mm, Math.PI / 2, 3 * Math.PI / 2, XYZ.BasisX, XYZ.BasisY),
            };
            // Both converters get the same curves and must produce the same counts.
            foreach (Curve4C block in new[] { DllDataToCSharp.CurveToCurve4C(curves), Utils.ParamsHelper.CurveToCurve4C(curves) })
            {
                Assert.Equal(0, block.lineSize);
                Assert.Equal(1, block.arcSize);
                CurveArray loop = DllDataToCSharp.Curve4CToCurve(block, out XYZ insertPoint).get_Item(0);
                // Converting the block back to Revit curves keeps the arc's 500 mm radius.
                Assert.Equal(500 * Mm, Assert.IsType<Arc>(Assert.Single(loop.Cast<Curve>())).Radius, 9);
            }
        }

        [Fact]
        public void Columns_GroupByNameOffsetAndRectangleSize()
        {
            // Three KZ1 columns and one YZ1. Shape 1 is checked below as a rectangle and shape 0
            // as a circle.
            var names = new List<string> { "KZ1", "KZ1", "KZ1", "YZ1" };
            var shapes = new List<int> { 1, 1, 1, 0 };
            var points = new List<pointExport>
            {
                new pointExport { X = 0, Y = 0 }, new pointExport { X = 6000, Y = 0 },
                new pointExport { X = 0, Y = 6000 }, new pointExport { X = 3000, Y = 3000 },
            };
            // The third KZ1 is 600x600, so it splits from the two 500x500 ones. YZ1 has a single
            // value, its 400 mm radius.
            var sizes = new List<ExportColumnParam> { Size(500, 500), Size(500, 500), Size(600, 600), Size(400) };

            // The 0.5 in the first list turns up as the second column's _Rotate while both 500x500
            // KZ1 stay in one group, so that value is kept per column and does not split the
            // group.
            List<ColumnsParam> columns = DllDataToCSharp.GetCommonParam(names, shapes, new List<double> { 0, 0.5, 0, 0 }, points, sizes, new List<double> { 0, 0, 0, 0 }, 4);

            // The expected groups are KZ1 500x500 with two columns, KZ1 600x600 and YZ1.
            Assert.Equal(3, columns.Count);
            ColumnsParam pair = columns.Single(c => c._ColumnParam.Length == 2);
            var rectangle = Assert.IsType<HyRectangle>(pair._SymbolParam);
            Assert.Equal(500 * Mm, rectangle._length, 9);
            // The second column's point of (6000,0) mm comes back in feet, about (19.685,0).
            Assert.True(new XYZ(6000 * Mm, 0, 0).IsAlmostEqualTo(pair._ColumnParam[1]._Location));
            Assert.Equal(0.5, pair._ColumnParam[1]._Rotate);
            Assert.Equal(400 * Mm, Assert.IsType<Sphere>(columns.Single(c => c._Name == "YZ1")._SymbolParam)._radius, 9);
        }

        [Fact]
        public void LayerNames_GoOutAndComeBackInFixedSlots()
        {
            // Mixed Chinese and Latin layer names are packed into fixed-width slots of 400 bytes
            // each.
            JHStrAry4C layers = DllDataToCSharp.NewJHStrAry4C(new[] { "S-柱", "S-COLU-TEXT" });

            Assert.Equal(400, layers.ElemBytes);
            Assert.Equal(new[] { "S-柱", "S-COLU-TEXT" }, DllDataToCSharp.JHStrAry4CToString(layers));
            // The packed block is unmanaged and is released only after the names have been read
            // back.
            DllDataToCSharp.FreeJHStrAry4C(layers);
        }
    }
}
