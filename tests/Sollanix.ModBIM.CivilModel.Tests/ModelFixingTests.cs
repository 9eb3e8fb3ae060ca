/*
 * Checks the join rules on simple StandIn geometry. A belt wall joined directly must cut the wall
 * it overlaps. The join updater receives the ids a transaction added and defers its joins until
 * the next idle. After that, columns must cut walls and floors, the bigger beam must cut the
 * smaller one, and both beams must cut the floor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.CivilModel.ModelFixing;
using Xunit;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    public class ModelFixingTests
    {
        /// <summary>
        /// True only when the two elements are joined and the first one cuts, so a join the wrong
        /// way round fails the check.
        /// </summary>
        private static bool Cuts(Element cutting, Element cut) =>
            JoinGeometryUtils.AreElementsJoined(cutting.Document, cutting, cut) && JoinGeometryUtils.IsCuttingElementInJoin(cutting.Document, cutting, cut);

        private static FamilySymbol BeamType(StandIn s, string name, double b, double h)
        {
            // The type's box is 24 ft long, with b as its width and h as its height; the same
            // values are also stored as parameters b and h.
            FamilySymbol symbol = s.Symbol(BuiltInCategory.OST_StructuralFraming, "矩形梁" + name, name, 24, b, h);
            symbol.AddParameter("b", StorageType.Double).Set(b);
            symbol.AddParameter("h", StorageType.Double).Set(h);
            return symbol;
        }

        [Fact]
        public void JoinRules_APostCastBeltCutsWhatItCrosses()
        {
            var s = new StandIn();
            WallType type = s.WallType("砖墙", 0.66);
            Wall wall = s.Wall(type, new XYZ(0, 0, 0), new XYZ(10, 0, 0));
            Wall belt = s.Wall(s.WallType("砖墙-后浇带", 0.66), new XYZ(4, 0, 0), new XYZ(6, 0, 0));

            JoinRules.DoJoin(belt);

            Assert.True(Cuts(belt, wall));
        }
    
        [Fact]
        public void JoinUpdater_JoinsTheAddedElementsWhenRevitIsNextIdle_ColumnsCutWallsAndFloors_BiggerBeamsCutSmaller_BeamsCutFloors()
        {
            var s = new StandIn();
            Wall wall = s.Wall(s.WallType("砖墙", 0.66), new XYZ(0, 0, 0), new XYZ(10, 0, 0));
            Floor floor = s.Floor(0, -5, 10, 5);
            FamilyInstance column = s.Column(s.Symbol(BuiltInCategory.OST_StructuralColumns, "矩形柱", "KZ1", 1.5, 1.5, 10), new XYZ(5, 0, 0));
            FamilyInstance big = s.Beam(BeamType(s, "KL1", 1, 2), new XYZ(0, 1, 10), new XYZ(10, 1, 10));
            // KL1 is 1 by 2 ft and L1 is 0.8 by 1.5 ft, so KL1 is the bigger beam and should cut
            // L1.
            FamilyInstance small = s.Beam(BeamType(s, "L1", 0.8, 1.5), new XYZ(3, -4, 10), new XYZ(3, 4, 10));
            // Revit hands the updater what a transaction added.
            var data = (UpdaterData)Activator.CreateInstance(typeof(UpdaterData), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { s.Doc, new List<ElementId> { column.Id, small.Id, floor.Id }, new List<ElementId>(), new List<ElementId>() }, null);

            new ElementJoinUpdater(new AddInId(Guid.NewGuid())).Execute(data);
            // Right after Execute nothing is joined yet; the joins happen only when RaiseIdling
            // runs.
            Assert.False(JoinGeometryUtils.AreElementsJoined(s.Doc, column, wall));
            s.UiApp.RaiseIdling();

            Assert.True(Cuts(column, wall));
            Assert.True(Cuts(column, floor));
            Assert.True(Cuts(big, small));
            Assert.True(Cuts(small, floor));
            Assert.True(Cuts(big, floor));
        }
    }
}
