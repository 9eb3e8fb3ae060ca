using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;

namespace Sollanix.BIM.Decoration.Modeling.Tests
{
    /// <summary>
    /// A stand-in document holding one room, 6 m by 4 m, bounded by four 200 mm walls drawn
    /// clockwise, between level 0 and level 1 (3 m up).
    /// </summary>
    internal class RoomModel
    {
        public const double Mm = 1 / 304.8;

        public readonly Document Doc = new Document();
        public readonly Level Level0, Level1;
        public readonly WallType WallType;
        public readonly Wall[] Walls;
        public readonly Room Room;

        public RoomModel(string roomName = "卧室")
        {
            Level0 = Level.Create(Doc, 0);
            Level0.Name = "F1";
            Level1 = Level.Create(Doc, 3000 * Mm);
            Level1.Name = "F2";
            WallType = Doc.AddElement(new WallType(Doc) { Name = "基本墙200" });
            WallType.SetCompoundStructure(CompoundStructure.CreateSimpleCompoundStructure(new[]
            {
                new CompoundStructureLayer(200 * Mm, MaterialFunctionAssignment.Structure, ElementId.InvalidElementId)
            }));
            XYZ[] corners = { new XYZ(0, 0, 0), new XYZ(0, 4000 * Mm, 0), new XYZ(6000 * Mm, 4000 * Mm, 0), new XYZ(6000 * Mm, 0, 0) };
            Walls = corners.Select((p, i) =>
            {
                Wall wall = Wall.Create(Doc, Line.CreateBound(p, corners[(i + 1) % 4]), WallType.Id, Level0.Id, 0, 0, false, false);
                wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(Level1.Id);
                return wall;
            }).ToArray();
            Room = Doc.Create.NewRoom(Level0, new UV(3000 * Mm, 2000 * Mm));
            Room.Name = roomName;
            Room.Number = "101";
        }

        public UIDocument UiDoc => new UIDocument(Doc);
    }
}
