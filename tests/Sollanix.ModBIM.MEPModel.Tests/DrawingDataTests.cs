/*
 * Checks the conversion layer between Revit geometry and the recognition engine's unmanaged
 * records. Points, name slots and integer lists are built or filled in unmanaged memory, read back
 * through DllDataToCSharp, and then released in finally blocks. Curve lists go into a Curve4C or
 * MidLine block, which counts lines and arcs separately and leaves other curve kinds out.
 * Curve4CToCurve turns a block back into loops plus an insert point. Size helpers snap heights and
 * pick pipe sizes, and the recognition entry points are run against a temporary file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.MEPModel.API.DataType;
using Sollanix.ModBIM.MEPModel.API.DllInterface;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Xunit;
using static Sollanix.ModBIM.MEPModel.Tests.MepDocument;

namespace Sollanix.ModBIM.MEPModel.Tests
{
    /// <summary>
    /// The records exchanged with the recognition engine, written and read as the engine lays them
    /// out: millimetre points, fixed-size name slots, flagged line and arc blocks.
    /// </summary>
    public class DrawingDataTests
    {

        [Fact]
        public void PointsAndNames_ReadBackFromTheEngineRecords()
        {
            JHPointAry4C points = DllDataToCSharp.NewJHPointAry4C(new[] { Mm(1500, -20), Mm(0, 300) });
            JHStrAry4C names = DllDataToCSharp.NewJHStrAry4C(new[] { "轴线", "A-1" });
            // Three ints of raw memory, filled later by Marshal.Copy; nothing else owns it, so the
            // finally block frees it.
            IntPtr ints = Marshal.AllocHGlobal(3 * sizeof(int));
            try
            {
                // Reads the record at index 1, which is the second point; its Y is the 300 passed
                // in, and ConvertToXYZ gives back the same XYZ.
                DllDataToCSharp.GetValueFromPtr(points.DataPtr, 1, 512, out pointExport second);
                Assert.Equal(300, second.Y, 6);
                Assert.True(DllDataToCSharp.ConvertToXYZ(second).IsAlmostEqualTo(Mm(0, 300)));
                Assert.Equal(new[] { "轴线", "A-1" }, DllDataToCSharp.JHStrAry4CToString(names));

                Marshal.Copy(new[] { 7, 0, 42 }, 0, ints, 3);
                // nlistSize tells the reader how many ints to take from listVal, and the 0 in the
                // middle is read like any other value.
                Assert.Equal(new[] { 7, 0, 42 }, DllDataToCSharp.IntListArrayToList(new IntListArray { nlistSize = 3, listVal = ints }));
            }
            finally
            {
                // Each buffer is released the way it was made: the point array with FreeHGlobal,
                // the name array through FreeJHStrAry4C.
                Marshal.FreeHGlobal(points.DataPtr);
                DllDataToCSharp.FreeJHStrAry4C(names);
                Marshal.FreeHGlobal(ints);
            }
        }

        [Fact]
        public void LinesAndArcs_GoToTheEngineBlockAndComeBackAsOneLoop()
        {
            var curves = new List<Curve>
            {
                Line.CreateBound(Mm(0, 0), Mm(2000, 0)),
                Arc.Create(Mm(2000, 0), Mm(0, 0), Mm(1000, 1000)),
            };
            // One line and one arc go in, and the block keeps a separate count for each kind.
            Curve4C block = DllDataToCSharp.CurveToCurve4C(curves);
            Assert.Equal(1, block.lineSize);
            Assert.Equal(1, block.arcSize);

            // The block comes back as a list of loops, and the first loop holds the line and then
            // the arc. The arc through (2000,0), (1000,1000) and (0,0) has centre (1000,0) and
            // radius 1000, and (1000,0) is also the expected insert point.
            CurveArray loop = DllDataToCSharp.Curve4CToCurve(block, out XYZ insertPoint).get_Item(0);
            Assert.Equal(2, loop.Size);
            Arc arc = Assert.IsType<Arc>(loop.get_Item(1));
            Assert.Equal(MathTool.mmToRevit(1000), arc.Radius, 6);
            Assert.True(arc.GetEndPoint(0).IsAlmostEqualTo(Mm(2000, 0), 1e-6));
            Assert.True(arc.GetEndPoint(1).IsAlmostEqualTo(Mm(0, 0), 1e-6));
            Assert.True(insertPoint.IsAlmostEqualTo(Mm(1000, 0), 1e-6));
        }

        [Fact]
        public void AFullCircle_GivesItsCentreAsTheInsertPoint()
        {
            // A full turn of radius 200 about (500,300), from 0 to 2π.
            Curve4C block = DllDataToCSharp.CurveToCurve4C(new List<Curve>
            {
                Arc.Create(Mm(500, 300), MathTool.mmToRevit(200), 0, 2 * Math.PI, XYZ.BasisX, XYZ.BasisY),
            });
            CurveArray loop = DllDataToCSharp.Curve4CToCurve(block, out XYZ insertPoint).get_Item(0);
            // The single circle comes back as two curves in the loop, and the insert point is its
            // centre.
            Assert.Equal(2, loop.Size);
            Assert.True(insertPoint.IsAlmostEqualTo(Mm(500, 300), 1e-6));
        }

        [Fact]
        public void ACurveNeitherLineNorArc_IsLeftOutOfTheEngineBlock()
        {
            // The helix between the two lines is neither a Line nor an Arc.
            Curve4C block = DllDataToCSharp.CurveToCurve4C(new List<Curve>
            {
                Line.CreateBound(Mm(0, 0), Mm(2000, 0)),
                CylindricalHelix.Create(Mm(0, 0), MathTool.mmToRevit(500), XYZ.BasisX, XYZ.BasisZ, 1.0, 0, Math.PI),
                Line.CreateBound(Mm(2000, 0), Mm(2000, 1000)),
            });
            // Only the two lines are counted; the helix adds to neither count.
            Assert.Equal(2, block.lineSize);
            Assert.Equal(0, block.arcSize);

            CurveArray loop = DllDataToCSharp.Curve4CToCurve(block, out XYZ insertPoint).get_Item(0);
            // The two remaining lines form the loop, and its second curve still ends at the far
            // end of the last line, so their order is kept.
            Assert.Equal(2, loop.Size);
            Assert.True(loop.get_Item(1).GetEndPoint(1).IsAlmostEqualTo(Mm(2000, 1000), 1e-6));
        }

        [Fact]
        public void AWallCurveNeitherLineNorArc_IsNotCountedAsAnArc()
        {
            // The width list has one entry per curve, each 200 mm converted to Revit units.
            MidLine walls = DllDataToCSharp.CurveToMidLine(new List<Curve>
            {
                Line.CreateBound(Mm(0, 0), Mm(2000, 0)),
                CylindricalHelix.Create(Mm(0, 0), MathTool.mmToRevit(500), XYZ.BasisX, XYZ.BasisZ, 1.0, 0, Math.PI),
            }, new List<double> { MathTool.mmToRevit(200), MathTool.mmToRevit(200) });
            Assert.Equal(1, walls.lineSize);
            Assert.Equal(0, walls.arcSize);
        }

        [Fact]
        public void ANameLongerThanItsSlot_IsCutAndKeepsItsTerminator()
        {
            // The first name is longer than its slot; the second name is there to show that the
            // next slot is not overrun.
            JHStrAry4C names = DllDataToCSharp.NewJHStrAry4C(new[] { new string('A', 450), "B" });
            try
            {
                // 450 characters come back as 399, so a slot holds 399 characters plus the
                // terminator; "B" is read whole from its own slot.
                Assert.Equal(new[] { new string('A', 399), "B" }, DllDataToCSharp.JHStrAry4CToString(names));
            }
            finally
            {
                DllDataToCSharp.FreeJHStrAry4C(names);
            }
        }

        [Fact]
        public void SizesWithoutAHeight_TakeTheHeightOfANearWidth_AndPipeSizesFollowTheHeadCount()
        {
            var segments = new[]
            {
                new InstanceParam(Mm(0, 0), Mm(1, 0), 300, 200),
                new InstanceParam(Mm(0, 0), Mm(1, 0), 302, 0),
                new InstanceParam(Mm(0, 0), Mm(1, 0), 500, 0),
            };
            // FormatInstance changes the array in place. The 302 width with no height is near
            // enough to 300 to take both that width and its 200 height. 500 has no near width with
            // a height, so it stays 500 by 0.
            DllDataToCSharp.FormatInstance(segments);
            Assert.Equal(new[] { 300.0, 300, 500 }, segments.Select(s => s._Width));
            Assert.Equal(new[] { 200.0, 200, 0 }, segments.Select(s => s._Hight));

            // Keys are sizes, and values are the head count each size serves.
            var sizes = new Dictionary<int, int> { { 25, 1 }, { 32, 3 }, { 40, 5 } };
            // For 2 heads, 25 serves only 1, so 32, which serves 3, is picked. 9 heads is more
            // than any entry serves, and the largest size, 40, comes back.
            Assert.Equal(32, DllDataToCSharp.GetGuanJing(sizes, 2));
            Assert.Equal(40, DllDataToCSharp.GetGuanJing(sizes, 9));
            // A size with a count of -1 isn't chosen, and 25 is returned. An empty table gives 0.
            Assert.Equal(25, DllDataToCSharp.GetGuanJing(new Dictionary<int, int> { { 25, 1 }, { 32, -1 } }, 4));
            Assert.Equal(0, DllDataToCSharp.GetGuanJing(new Dictionary<int, int>(), 4));
        }

        [Fact]
        public void Recognition_MapsThePicksIntoTheDrawingAndStopsBeforeTheEngineWithoutLayers()
        {
            // A temporary file with some text is passed as the drawing, and the finally block
            // deletes it.
            string drawing = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(drawing, "AC1027 drawing");
            try
            {
                var picks = new[] { Mm(1000, 0), Mm(1000, 500, 300) };
                Transform moved = Transform.CreateTranslation(Mm(1000, 0));
                int heads = 0;
                // The picks array and the transform are passed by reference. With these empty name
                // lists the call returns null, after it has already moved the picks.
                Assert.Null(CSharpToInstanceParam.GetSprPipesAndSprsData(drawing, new string[0], new[] { "喷头" }, new string[0], new[] { "ZP-1" },
                    picks, new Dictionary<int, int>(), 1000, 3000, 4000, 1, 0, 800, false, false, ref moved, ref heads));
                // Each pick is moved back by the translation's 1000 offset in X: (1000,0) becomes
                // (0,0), and the second pick ends at the two-argument (0,500), without the 300
                // passed as its third value.
                Assert.True(picks[0].IsAlmostEqualTo(Mm(0, 0), 1e-9));
                Assert.True(picks[1].IsAlmostEqualTo(Mm(0, 500), 1e-9));

                // Grid reading with an empty second name list returns an empty result.
                Assert.Empty(CSharpToInstanceParam.GetGridData(drawing, new[] { "AXIS" }, new string[0]));
            }
            finally
            {
                System.IO.File.Delete(drawing);
            }
        }
    }
}
