using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace Sollanix.BIM.Decoration.Modeling.Tests
{
    /// <summary>
    /// A stand-in document holding one room, 6 m by 4 m inside the centre lines of four 200 mm
    /// walls drawn clockwise, between level 0 and level 1 (3 m up), under a 120 mm slab: a door
    /// (900 by 2100) in the south wall, a window (1500 by 1200, sill at 900) in the north wall and
    /// a beam (200 by 400) across the middle under the slab. Lengths are given in millimetres.
    /// </summary>
    internal class RoomModel
    {
        public const double Mm = 1 / 304.8;

        public readonly Document Doc = new Document();
        public readonly Level Level0, Level1;
        public readonly WallType WallType;
        public readonly Wall[] Walls;
        public readonly Room Room;
        public readonly WallType FinishWallType;
        public readonly FloorType FinishFloorType, SlabType;
        public readonly Floor Slab;
        public readonly FamilyInstance Door, Window, Beam;

        public RoomModel(string roomName = "卧室")
        {
            Category.GetCategory(Doc, BuiltInCategory.OST_Floors).Name = "楼板";
            Level0 = Level.Create(Doc, 0);
            Level0.Name = "F1";
            Level1 = Level.Create(Doc, 3000 * Mm);
            Level1.Name = "F2";
            Doc.ActiveView = ViewPlan.Create(Doc, ElementId.InvalidElementId, Level0.Id);
            WallType = Type(new WallType(Doc), "基本墙200", 200);
            FinishWallType = Type(new WallType(Doc), "面层20", 20);
            FinishFloorType = Type(new FloorType(Doc), "面层30", 30);
            SlabType = Type(new FloorType(Doc), "楼板120", 120);
            XYZ[] corners = { P(0, 0, 0), P(0, 4000, 0), P(6000, 4000, 0), P(6000, 0, 0) };
            Walls = corners.Select((p, i) =>
            {
                Wall wall = Wall.Create(Doc, Line.CreateBound(p, corners[(i + 1) % 4]), WallType.Id, Level0.Id, 0, 0, false, false);
                wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(Level1.Id);
                return wall;
            }).ToArray();
            var outline = new CurveArray();
            for (int i = 0; i < 4; i++) outline.Append(Line.CreateBound(corners[i] + P(0, 0, 3000), corners[(i + 1) % 4] + P(0, 0, 3000)));
            Slab = Doc.Create.NewFloor(outline, SlabType, Level1, true);
            // Walls and floors bound rooms unless told otherwise.
            foreach (Element e in Walls.Cast<Element>().Append(Slab)) e.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).Set(1);

            Door = Insert(BuiltInCategory.OST_Doors, Walls[3], P(1500, 0, 0), 900, 2100);
            Window = Insert(BuiltInCategory.OST_Windows, Walls[1], P(3000, 4000, 900), 1500, 1200);
            FamilySymbol beamType = Symbol(BuiltInCategory.OST_StructuralFraming, Box(0, -100, -400, 6000, 100, 0));
            Beam = Doc.Create.NewFamilyInstance(Line.CreateBound(P(0, 2000, 2880), P(6000, 2000, 2880)), beamType, Level1, StructuralType.Beam);

            Room = Doc.Create.NewRoom(Level0, new UV(3000 * Mm, 1000 * Mm));
            Room.Name = roomName;
            Room.Number = "101";
            Room.UpperLimit = Level1;
            Room.LimitOffset = 0;
        }

        /// <summary>A square column standing on level 0 up to level 1.</summary>
        public FamilyInstance AddColumn(XYZ at, double size)
        {
            FamilySymbol symbol = Symbol(BuiltInCategory.OST_Columns, Box(-size / 2, -size / 2, 0, size / 2, size / 2, 3000));
            return Doc.Create.NewFamilyInstance(at, symbol, Level0, StructuralType.NonStructural);
        }

        /// <summary>A skirting (wall sweep) type with the default profile, its 轮廓 set to none.</summary>
        public ElementType AddSkirtingType()
        {
            var type = Doc.AddElement(new ElementType(Doc) { Name = "踢脚线", Category = Category.GetCategory(Doc, BuiltInCategory.OST_Cornices) });
            type.AddParameter("轮廓", StorageType.ElementId).Set(ElementId.InvalidElementId);
            return type;
        }

        public static XYZ P(double x, double y, double z) => new XYZ(x * Mm, y * Mm, z * Mm);

        public UIDocument UiDoc => new UIDocument(Doc);

        public List<T> Added<T>(ElementType type) where T : Element =>
            new FilteredElementCollector(Doc).OfClass(typeof(T)).Cast<T>().Where(e => e.GetTypeId() == type.Id).ToList();

        /// <summary>A one-layer type; a Chinese Revit names the floor category 楼板 and a floor type's thickness 默认的厚度.</summary>
        private T Type<T>(T type, string name, double mm) where T : HostObjAttributes
        {
            type.Name = name;
            Doc.AddElement(type);
            type.SetCompoundStructure(CompoundStructure.CreateSimpleCompoundStructure(new[]
            {
                new CompoundStructureLayer(mm * Mm, MaterialFunctionAssignment.Structure, ElementId.InvalidElementId)
            }));
            if (type is FloorType)
            {
                type.Category = Category.GetCategory(Doc, BuiltInCategory.OST_Floors);
                type.AddParameter("默认的厚度", StorageType.Double).Set(mm * Mm);
            }
            return type;
        }

        /// <summary>A door or window in the wall, with the opening its family cuts.</summary>
        private FamilyInstance Insert(BuiltInCategory category, Wall wall, XYZ at, double width, double height)
        {
            FamilySymbol symbol = Symbol(category, Box(-width / 2, -100, 0, width / 2, 100, height));
            FamilyInstance instance = Doc.Create.NewFamilyInstance(at, symbol, wall, Level0, StructuralType.NonStructural);
            XYZ along = ((LocationCurve)wall.Location).Curve is Line line ? line.Direction * (width / 2 * Mm) : null;
            Doc.Create.NewOpening(wall, at - along, at + along + P(0, 0, height));
            return instance;
        }

        private FamilySymbol Symbol(BuiltInCategory category, Solid geometry)
        {
            var symbol = Doc.AddElement(new FamilySymbol(Doc) { Name = category.ToString(), Category = Category.GetCategory(Doc, category) });
            symbol.SymbolGeometry.Add(geometry);
            symbol.Activate();
            return symbol;
        }

        private static Solid Box(double x0, double y0, double z0, double x1, double y1, double z1)
        {
            XYZ[] c = { P(x0, y0, z0), P(x1, y0, z0), P(x1, y1, z0), P(x0, y1, z0) };
            var loop = CurveLoop.Create(c.Select((p, i) => (Curve)Line.CreateBound(p, c[(i + 1) % 4])).ToList());
            return GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop> { loop }, XYZ.BasisZ, (z1 - z0) * Mm);
        }
    }
}
