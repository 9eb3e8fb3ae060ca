// Stand-in for Autodesk RevitAPI: Autodesk.Revit.Creation.Document, the factory of a document's elements; each call adds
// an element with the given geometry and parameters to the stand-in document.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.Creation
{
    public partial class Document
    {
        public Document(Autodesk.Revit.DB.Document document) { Owner = document; }
        internal Autodesk.Revit.DB.Document Owner { get; }

        private T Add<T>(T element, BuiltInCategory category) where T : Element
        {
            element.Category = Category.GetCategory(Owner, category);
            return Owner.AddElement(element);
        }

        /// <summary>An opening through a floor, roof or ceiling (the profile's plan) or in a beam or wall.</summary>
        public Opening NewOpening(Element famInstElement, CurveArray profile, bool cutThrough)
        {
            // The cutThrough argument is not used here, whereas Revit's cut through a floor, roof
            // or ceiling depends on it.
            var curves = new CurveArray();
            foreach (Curve c in profile) curves.Append(c);
            return Add(new Opening(Owner) { Host = famInstElement, BoundaryCurves = curves, LevelId = famInstElement.LevelId },
                famInstElement is Wall ? BuiltInCategory.OST_SWallRectOpening : BuiltInCategory.OST_FloorOpening);
        }

        /// <summary>A rectangular opening in a wall, between two corners on its face.</summary>
        public Opening NewOpening(Wall wall, XYZ pntStart, XYZ pntEnd) =>
            Add(new Opening(Owner) { Host = wall, IsRectBoundary = true, BoundaryRect = new[] { pntStart, pntEnd }, LevelId = wall.LevelId },
                BuiltInCategory.OST_SWallRectOpening);

        private FamilyInstance Place(FamilySymbol symbol, Location location, Level level, Element host, StructuralType structuralType)
        {
            if (symbol == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("symbol");
            if (!symbol.IsActive) throw new Autodesk.Revit.Exceptions.ArgumentException("The symbol is not active.");
            var instance = new FamilyInstance(Owner)
            {
                TypeId = symbol.Id, Location = location, Host = host, StructuralType = structuralType,
                LevelId = level?.Id ?? host?.LevelId ?? ElementId.InvalidElementId,
            };
            instance.Category = symbol.Category ?? symbol.Family?.FamilyCategory;
            Owner.AddElement(instance);
            if (level != null)
            {
                instance.get_Parameter(BuiltInParameter.FAMILY_LEVEL_PARAM).Set(level.Id);
                double z = location is LocationPoint lp ? lp.Point.Z : ((LocationCurve)location).Curve.GetEndPoint(0).Z;
                instance.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM).Set(z - level.Elevation);
                if (structuralType == StructuralType.Column)
                {
                    instance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM).Set(level.Id);
                    instance.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).Set(z - level.Elevation);
                }
            }
            return instance;
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            Place(symbol, new LocationPoint(location), level, null, structuralType);

        public FamilyInstance NewFamilyInstance(Curve curve, FamilySymbol symbol, Level level, StructuralType structuralType) =>
            Place(symbol, new LocationCurve(curve), level, null, structuralType);

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, StructuralType structuralType) =>
            NewFamilyInstance(location, symbol, host, Owner.GetElement(host.LevelId) as Level, structuralType);

        /// <summary>An instance hosted by the element (a wall's door or window faces the wall's exterior).</summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Element host, Level level, StructuralType structuralType)
        {
            var point = new LocationPoint(location);
            if (host is Wall wall)
            {
                XYZ facing = wall.Orientation;
                point.Rotation = System.Math.Atan2(facing.Y, facing.X) - System.Math.PI / 2;
            }
            return Place(symbol, point, level, host, structuralType);
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, XYZ referenceDirection, Element host, StructuralType structuralType)
        {
            var point = new LocationPoint(location) { Rotation = System.Math.Atan2(referenceDirection.Y, referenceDirection.X) };
            return Place(symbol, point, Owner.GetElement(host?.LevelId ?? ElementId.InvalidElementId) as Level, host, structuralType);
        }

        /// <summary>An instance on a face, turned so that its X axis runs along the reference direction.</summary>
        public FamilyInstance NewFamilyInstance(Reference reference, XYZ location, XYZ referenceDirection, FamilySymbol symbol)
        {
            Element host = Owner.GetElement(reference);
            var point = new LocationPoint(location) { Rotation = System.Math.Atan2(referenceDirection.Y, referenceDirection.X) };
            FamilyInstance instance = Place(symbol, point, Owner.GetElement(host?.LevelId ?? ElementId.InvalidElementId) as Level, host, StructuralType.NonStructural);
            instance.HostFace = reference;
            return instance;
        }

        public Floor NewFloor(CurveArray profile, FloorType floorType, Level level, bool structural) =>
            NewFloor(profile, floorType, level, structural, XYZ.BasisZ);

        /// <summary>A floor whose top lies at the profile's height above the level.</summary>
        public Floor NewFloor(CurveArray profile, FloorType floorType, Level level, bool structural, XYZ normal)
        {
            // The normal is not used here; Revit accepts only the Z axis for it.
            var loops = Loops(profile);
            var floor = new Floor(Owner) { Profile = loops, TypeId = floorType?.Id ?? ElementId.InvalidElementId, LevelId = level?.Id ?? ElementId.InvalidElementId };
            Add(floor, BuiltInCategory.OST_Floors);
            floor.get_Parameter(BuiltInParameter.LEVEL_PARAM).Set(floor.LevelId);
            floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).Set(loops[0].First().GetEndPoint(0).Z - (level?.Elevation ?? 0));
            floor.get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL).Set(structural ? 1 : 0);
            return floor;
        }

        public Floor NewFoundationSlab(CurveArray profile, FloorType floorType, Level level, bool structural, XYZ normal)
        {
            Floor floor = NewFloor(profile, floorType, level, structural, normal);
            floor.Category = Category.GetCategory(Owner, BuiltInCategory.OST_StructuralFoundation);
            return floor;
        }

        /// <summary>A floor; the stand-in keeps slabs flat (the slope arrow and slope are not applied to its body).</summary>
        public Floor NewSlab(CurveArray profile, Level level, Line slopedArrow, double slope, bool isStructural) =>
            NewFloor(profile, new FilteredElementCollector(Owner).OfClass(typeof(FloorType)).Cast<FloorType>().FirstOrDefault(t => !t.IsFoundationSlab),
                level, isStructural);

        private static List<CurveLoop> Loops(CurveArray profile)
        {
            // The profile's curves may come in any order; they are chained end to end into loops.
            var rest = profile.Items.ToList();
            var loops = new List<CurveLoop>();
            while (rest.Count > 0)
            {
                var chain = new List<Curve> { rest[0] };
                rest.RemoveAt(0);
                bool grown = true;
                while (grown && !chain[chain.Count - 1].GetEndPoint(1).IsAlmostEqualTo(chain[0].GetEndPoint(0), 1e-4))
                {
                    grown = false;
                    XYZ end = chain[chain.Count - 1].GetEndPoint(1);
                    int i = rest.FindIndex(c => c.GetEndPoint(0).IsAlmostEqualTo(end, 1e-4) || c.GetEndPoint(1).IsAlmostEqualTo(end, 1e-4));
                    if (i < 0) break;
                    Curve next = rest[i].GetEndPoint(0).IsAlmostEqualTo(end, 1e-4) ? rest[i] : rest[i].CreateReversed();
                    rest.RemoveAt(i);
                    chain.Add(next);
                    grown = true;
                }
                loops.Add(CurveLoop.Create(chain));
            }
            return loops.OrderByDescending(l => System.Math.Abs(l.AreaVector().Z)).ToList();
        }

        public Group NewGroup(ICollection<ElementId> elementIds) =>
            Add(new Group(Owner) { Members = elementIds.ToList() }, BuiltInCategory.OST_IOSModelGroups);

        /// <summary>A model line or arc (a ModelCurve for other curves) on the sketch plane.</summary>
        public ModelCurve NewModelCurve(Curve geometryCurve, SketchPlane sketchPlane)
        {
            // There is no check that the curve lies in the sketch plane, while Revit throws when
            // it does not.
            ModelCurve line = geometryCurve is Line ? new ModelLine(Owner) : geometryCurve is Arc ? new ModelArc(Owner) : new ModelCurve(Owner);
            line.SketchPlane = sketchPlane;
            line.LevelId = sketchPlane?.LevelId ?? ElementId.InvalidElementId;
            line.GeometryCurve = geometryCurve;
            return Add(line, BuiltInCategory.OST_Lines);
        }

        public ModelCurveArray NewModelCurveArray(CurveArray geometryCurveArray, SketchPlane sketchPlane)
        {
            var result = new ModelCurveArray();
            foreach (Curve c in geometryCurveArray) result.Append(NewModelCurve(c, sketchPlane));
            return result;
        }

        public Dimension NewDimension(View view, Line line, ReferenceArray references)
        {
            var copy = new ReferenceArray();
            foreach (Reference r in references) copy.Append(r);
            return Add(new Dimension(Owner) { View = view, Curve = line, References = copy, OwnerViewId = view?.Id ?? ElementId.InvalidElementId },
                BuiltInCategory.OST_Dimensions);
        }

        /// <summary>A room tag at the point in the plan view.</summary>
        public RoomTag NewRoomTag(LinkElementId roomId, UV point, ElementId viewId)
        {
            var room = Owner.GetElement(roomId.HostElementId) as Room ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The id is not a room.");
            double z = room.Level?.Elevation ?? 0;
            return Add(new RoomTag(Owner) { Room = room, TagHeadPosition = new XYZ(point.U, point.V, z), OwnerViewId = viewId, LevelId = room.LevelId },
                BuiltInCategory.OST_RoomTags);
        }

        /// <summary>A room at the point of the level; its boundary is found from the walls around it.</summary>
        public Room NewRoom(Level level, UV point)
        {
            var room = new Room(Owner) { LevelId = level.Id, Location = new LocationPoint(new XYZ(point.U, point.V, level.Elevation)) };
            Add(room, BuiltInCategory.OST_Rooms);
            room.get_Parameter(BuiltInParameter.ROOM_UPPER_LEVEL).Set(level.Id);
            room.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET).Set(8.0);
            room.get_Parameter(BuiltInParameter.ROOM_LOWER_OFFSET).Set(0.0);
            room.Number = (Owner.Elements.OfType<Room>().Count()).ToString();
            room.Name = "Room";
            return room;
        }
    }
}
