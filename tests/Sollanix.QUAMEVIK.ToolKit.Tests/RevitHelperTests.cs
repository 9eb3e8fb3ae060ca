/*
 * Runs the element, view and selection helpers against a Document built in memory. It checks
 * parameter writes and reads by name, level and length lookup, room bounding, a 3D view boxed
 * around a wall with its section box hidden, and selection filters by type, by ElementFilter and
 * negated.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.View3D;
using Xunit;

namespace Sollanix.QUAMEVIK.ToolKit.Tests
{
    public class RevitHelperTests
    {
        [Fact]
        public void ElementHelpers_SetAndReadParametersLevelAndLength()
        {
            var doc = new Document();
            var level = Level.Create(doc, 3.0);
            var type = doc.AddElement(new WallType(doc) { Name = "砖墙" });
            // The thickness parameter sits only on the wall type, yet the test later reads it
            // through the wall, so GetParameter must also search the element's type.
            type.AddParameter("厚度", StorageType.Double).Set(0.8);
            // The line runs from (0,0,0) to (12,5,0), so its length is sqrt(144 + 25) = 13. That
            // is the value GetElementLength must return.
            var wall = Wall.Create(doc, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(12, 5, 0)), type.Id, level.Id, 10, 0, false, false);
            wall.AddParameter("备注", StorageType.String);
            wall.AddParameter("面积", StorageType.Double);

            Assert.True(wall.SetElementParameterValue("备注", "装饰墙"));
            Assert.True(wall.SetElementParameterValue("面积", 2.5));
            // A name with no matching parameter returns false instead of throwing.
            Assert.False(wall.SetElementParameterValue("无此参数", 1.0));
            // A float is refused even though the parameter is a double, so the value's own type
            // must match the parameter's storage type.
            Assert.False(wall.SetElementParameterValue("面积", 1.5f));
            Assert.Equal(2.5, wall.GetParameterByNameAsDouble("面积"));
            // Reading a string parameter as a double gives 0 rather than an error.
            Assert.Equal(0, wall.GetParameterByNameAsDouble("备注"));
            Assert.Equal(0.8, wall.GetParameter("厚度").AsDouble());
            Assert.Null(wall.GetParameter("无此参数"));
            Assert.Same(level, wall.GetLevel());
            Assert.Equal(13, wall.GetElementLength(), 9);

            // Setting the built-in room-bounding flag to 1 is what CheckisRoomBoundary reads as
            // true, and CancelRoomBounding clears it.
            wall.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).Set(1);
            Assert.True(HyRoomUtils.CheckisRoomBoundary(wall));
            wall.CancelRoomBounding();
            Assert.False(HyRoomUtils.CheckisRoomBoundary(wall));
        }

        /// <summary>
        /// The steps of the floor and component 3D views (the plan-view redirect before them goes through a WPF window,
        /// which doesn't load under Mono): the view made, boxed around the elements, its box hidden.
        /// </summary>
        [Fact]
        public void A3DViewBoxedAroundTheElements_HasItsSectionBoxHidden()
        {
            var doc = new Document();
            var level = Level.Create(doc, 0);
            // A three-dimensional view family type is added so that there is a type to create the
            // 3D view from.
            doc.AddElement(new ViewFamilyType(doc) { ViewFamily = ViewFamily.ThreeDimensional });
            var wall = Wall.Create(doc, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(20, 0, 0)), level.Id, false);

            // The order matters: the view is created, then boxed around the wall, then its box is
            // hidden.
            var view = View3DHelper.Create3DView(new UIDocument(doc), "Component3DView");
            View3DHelper.Set3DViewSectionBox(doc, view, View3DHelper.GetMaxBoundingBox(new List<Element> { wall }));
            View3DHelper.HideSectionBox(doc, view);

            // The wall ends at x = 20, so the section box's maximum X must be exactly 20.
            Assert.Equal(20, view.GetSectionBox().Max.X, 9);
            Assert.True(new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_SectionBox).Single().IsHidden(view));
        }

        [Fact]
        public void SelectionFilters_ByTypeByElementFilterAndNegated()
        {
            var doc = new Document();
            var level = Level.Create(doc, 0);
            var wall = Wall.Create(doc, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(1, 0, 0)), level.Id, false);

            // GetElementFilter(Type) passes only elements of that class, so the level is rejected.
            Assert.True(SelFilter.GetElementFilter(typeof(Wall)).AllowElement(wall));
            Assert.False(SelFilter.GetElementFilter(typeof(Wall)).AllowElement(level));
            var walls = SelFilter.GetElementFilter(new ElementCategoryFilter(BuiltInCategory.OST_Walls));
            Assert.True(walls.AllowElement(wall));
            Assert.False(walls.AllowElement(level));
            // The negated filter inverts the category filter, so the level passes and the wall is
            // refused.
            Assert.True(SelFilter.GetLogicalNotFilter(walls).AllowElement(level));
            Assert.False(SelFilter.GetLogicalNotFilter(walls).AllowElement(wall));
        }
    }
}
