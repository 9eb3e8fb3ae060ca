/*
 * Builds a small Revit document for the creator tests: two levels 10 ft apart, the ground plan as
 * the active view, and localized category names. Helper methods add families whose types carry box
 * geometry, single-layer wall types and walls on the ground level. Others add floors and beams on
 * the upper level, and columns on the ground level.
 */
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace Sollanix.ModBIM.CivilModel.Tests
{
    /// <summary>
    /// A stand-in Revit session: a document with a ground level and one 10 ft above, the ground plan
    /// open; and the families, types and elements the jobs work on. Lengths in feet.
    /// </summary>
    internal class StandIn
    {
        public readonly UIApplication UiApp = new UIApplication(new Application());
        public readonly Document Doc = new Document();
        public readonly Level Level;
        public readonly Level Up;

        public StandIn()
        {
            // Up, at 10 ft, is where floors and beams are placed, and the default wall height of
            // 10 reaches it.
            Level = Level.Create(Doc, 0);
            Level.Name = "1F";
            Up = Level.Create(Doc, 10);
            Up.Name = "2F";
            UiApp.ActiveUIDocument = new UIDocument(Doc) { ActiveView = ViewPlan.Create(Doc, ElementId.InvalidElementId, Level.Id) };
            // Category names as a Chinese Revit gives them, which the code compares with.
            foreach (var name in new Dictionary<BuiltInCategory, string>
            {
                { BuiltInCategory.OST_GenericModel, "常规模型" }, { BuiltInCategory.OST_Columns, "柱" },
                { BuiltInCategory.OST_StructuralColumns, "结构柱" }, { BuiltInCategory.OST_StructuralFoundation, "结构基础" },
                { BuiltInCategory.OST_StructuralFraming, "结构框架" }, { BuiltInCategory.OST_Floors, "楼板" },
                { BuiltInCategory.OST_Walls, "墙" }, { BuiltInCategory.OST_Doors, "门" }, { BuiltInCategory.OST_Windows, "窗" },
            })
                Category.GetCategory(Doc, name.Key).Name = name.Value;
        }

        /// <summary>
        /// Returns the closed loop a→b→c→d→a at height z, which runs counter-clockwise seen from
        /// above when x0 &lt; x1 and y0 &lt; y1.
        /// </summary>
        public static CurveLoop Rectangle(double x0, double y0, double x1, double y1, double z = 0)
        {
            var a = new XYZ(x0, y0, z); var b = new XYZ(x1, y0, z); var c = new XYZ(x1, y1, z); var d = new XYZ(x0, y1, z);
            return CurveLoop.Create(new List<Curve> { Line.CreateBound(a, b), Line.CreateBound(b, c), Line.CreateBound(c, d), Line.CreateBound(d, a) });
        }

        /// <summary>A family of the category with one active type; the type's form is a box centred on the origin, X along the length.</summary>
        public FamilySymbol Symbol(BuiltInCategory category, string family, string type, double length = 0, double width = 0, double height = 0)
        {
            var fam = Doc.AddElement(new Family(Doc) { Name = family, FamilyCategory = Category.GetCategory(Doc, category) });
            fam.Category = Category.GetCategory(Doc, BuiltInCategory.OST_Families);
            var symbol = Doc.AddElement(new FamilySymbol(Doc) { Family = fam, Name = type, FamilyName = family, Category = fam.FamilyCategory });
            // With no height the type gets no geometry. Otherwise the box spans ±length/2 in X and
            // ±width/2 in Y, and rises from z = 0 by height.
            if (height > 0)
                symbol.SymbolGeometry.Add(GeometryCreationUtilities.CreateExtrusionGeometry(
                    new List<CurveLoop> { Rectangle(-length / 2, -width / 2, length / 2, width / 2) }, XYZ.BasisZ, height));
            symbol.Activate();
            return symbol;
        }

        public WallType WallType(string name, double width)
        {
            var type = Doc.AddElement(new WallType(Doc) { Name = name });
            type.SetCompoundStructure(CompoundStructure.CreateSimpleCompoundStructure(new List<CompoundStructureLayer>
            {
                new CompoundStructureLayer(width, MaterialFunctionAssignment.Structure, ElementId.InvalidElementId)
            }));
            // The width goes both into the compound structure and into the width parameter, so a
            // reader of either sees the same value.
            type.get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM).Set(width);
            return type;
        }

        public Wall Wall(WallType type, XYZ start, XYZ end, double height = 10) =>
            Autodesk.Revit.DB.Wall.Create(Doc, Line.CreateBound(start, end), type.Id, Level.Id, height, 0, false, false);

        public Floor Floor(double x0, double y0, double x1, double y1, double thickness = 0.5)
        {
            // Each call adds a new floor type named by its thickness; 0.5 gives 楼板0.5, which the
            // belt test expects in its belt type name.
            var type = Doc.AddElement(new FloorType(Doc) { Name = "楼板" + thickness });
            type.get_Parameter(BuiltInParameter.FLOOR_ATTR_DEFAULT_THICKNESS_PARAM).Set(thickness);
            var profile = new CurveArray();
            foreach (Curve c in Rectangle(x0, y0, x1, y1, Up.Elevation)) profile.Append(c);
            // The profile is drawn at Up's elevation, and the floor is placed on Up; the last
            // argument marks it as structural.
            return Doc.Create.NewFloor(profile, type, Up, true);
        }

        /// <summary>
        /// Beams are placed on Up along the given line, which the tests put at z = 10, Up's
        /// elevation.
        /// </summary>
        public FamilyInstance Beam(FamilySymbol symbol, XYZ start, XYZ end) =>
            Doc.Create.NewFamilyInstance(Line.CreateBound(start, end), symbol, Up, StructuralType.Beam);

        public FamilyInstance Column(FamilySymbol symbol, XYZ at) =>
            Doc.Create.NewFamilyInstance(at, symbol, Level, StructuralType.Column);
    }
}
