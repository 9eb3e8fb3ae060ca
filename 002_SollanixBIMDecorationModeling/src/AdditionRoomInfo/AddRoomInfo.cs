/*
 * Writes a room's name and number into the RoomName and RoomNum parameters of building elements
 * that belong to that room. AddRoomNameAndNum drives the whole pass. Doors and windows are handled
 * first: each one takes its parameters from its own Room, and so do the elements whose bounding
 * box touches it and whose RoomPeriphery is 0. Those touching elements are collected and passed
 * into the per-room pass, so walls and floors already stamped there are not written again. The
 * per-room pass then tests walls, floors and cornice sweeps on the room's level against the room's
 * boundary loops. The document field is set by AddRoomNameAndNum and read by the collectors in
 * GetInterElement and InterElements.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System;
using System.Collections.Generic;

namespace Sollanix.BIM.Decoration.Modeling.AdditionRoomInfo
{
    public class AddRoomInfo
    {
        public const string RoomName = "房间名称";
        public const string RoomNum = "房间编号";
        public const string RoomPeriphery = "房间边界";
        public const string NameParameter = "名称";

        /// <summary>
        /// Set only by AddRoomNameAndNum, so GetInterElement and InterElements work only after it
        /// has run on this instance.
        /// </summary>
        private Document document;

        /// <summary>
        /// Writes each of the two target parameters only if the element has it and it is writable,
        /// so an element carrying just one of them still gets that one. The name comes from the
        /// room's NameParameter value and the number from Room.Number.
        /// </summary>
        public void AddParamter(Element addParamElement, Room room)
        {
            if (addParamElement.LookupParameter(RoomName) != null && !addParamElement.LookupParameter(RoomName).IsReadOnly)
            {
                addParamElement.LookupParameter(RoomName).Set(room.LookupParameter(NameParameter).AsString());
            }
            if (addParamElement.LookupParameter(RoomNum) != null && !addParamElement.LookupParameter(RoomNum).IsReadOnly)
            {
                addParamElement.LookupParameter(RoomNum).Set(room?.Number);
            }


        }

        /// <summary>
        /// 添加房间名称和房间号
        /// </summary>
        /// <param name="document"></param>
        public void AddRoomNameAndNum(Document document)
        {
            this.document = document;
            //查询房间
            RoomFilter roomFilter = new RoomFilter();
            // RoomFilter also returns unplaced rooms; the loop below skips those whose Location is
            // null.
            IList<Element> roomsList = new FilteredElementCollector(document).WherePasses(roomFilter).ToElements();
            FilteredElementCollector doorCollector = new FilteredElementCollector(document);
            doorCollector.OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Doors);
            IList<Element> doorElements = doorCollector.ToElements();
            FilteredElementCollector windowCollector = new FilteredElementCollector(document);
            windowCollector.OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Windows);
            IList<Element> windowElements = windowCollector.ToElements();
            var addedElements = new List<Element>();
            // The bar's total is rooms plus doors plus windows, and each of the three loops
            // reports 1 per element. With 10 rooms, 4 doors and 6 windows the bar reaches 20
            // exactly, including skipped items.
            var iProgress = Sollanix.QUAMEVIK.ToolKit.Utils.Common.ThreadingProgressHelper.CreateProgressBar($"正在为构件附加房间名，构件个数：{roomsList.Count + doorElements.Count + windowElements.Count}",
                roomsList.Count + doorElements.Count + windowElements.Count);
            // Doors and windows must run before the room loop, because their returned touching
            // elements form the skip list for walls and floors.
            addedElements.AddRange(DoorAddRoomName(doorElements, iProgress));
            addedElements.AddRange(WindowsAddRoomName(windowElements, iProgress));
            foreach (Element element in roomsList)
            {
                // An unplaced or non-Room element is still counted in the progress below, so the
                // bar stays in step with its total.
                if (element.Location != null)
                {
                    Room room = element as Room;
                    if (room == null)
                    {
                        continue;
                    }
                    GetInterElement(room, addedElements);
                }
                iProgress.Report(1);
                ThreadingProgressHelper.ProcessMessages();
            }
        }

        public List<Element> DoorAddRoomName(IList<Element> doors, IProgress<int> iProgress)
        {
            List<Element> addedElements = new List<Element>();
            foreach (Element element in doors)
            {
                FamilyInstance familyInstance = element as FamilyInstance;
                //获取房间
                Room room = familyInstance?.Room;
                // Instances with no room, or whose room is unplaced, get nothing written but are
                // still counted in the progress.
                if (room != null && room.Location != null)
                {
                    //添加参数
                    AddParamter(familyInstance, room);
                    // Elements touching the door's bounding box that are not room boundaries
                    // inherit the door's room. They are returned so the per-room pass leaves them
                    // alone.
                    List<Element> interElements = InterElements(familyInstance);
                    foreach (Element addedElement in interElements)
                    {
                        AddParamter(addedElement, room);
                    }
                    addedElements.AddRange(interElements);
                }
                iProgress.Report(1);
                ThreadingProgressHelper.ProcessMessages();
            }
            return addedElements;
        }

        public void GetInterElement(Room room, List<Element> haveAddParams)
        {
            // Restricting every collector to the room's level keeps elements on other floors out
            // of the loop tests.
            ElementLevelFilter levelFilter = new ElementLevelFilter(room?.LevelId);
            // The boundary curves are turned into loops once and reused for every wall and floor
            // test below.
            List<HyLoop> loops = HyRoomUtils.GetRoomLoops(HyRoomUtils.GetBoundaryCurves(room));
            FilteredElementCollector wallCollector = new FilteredElementCollector(document);
            wallCollector.WherePasses(levelFilter).OfClass(typeof(Wall)).OfCategory(BuiltInCategory.OST_Walls);
            IList<Element> wallList = wallCollector.ToElements();
            FilteredElementCollector floorCollector = new FilteredElementCollector(document);
            floorCollector.WherePasses(levelFilter).OfClass(typeof(Floor));
            IList<Element> floorList = floorCollector.ToElements();
            FilteredElementCollector boardCollector = new FilteredElementCollector(document);
            boardCollector.WherePasses(levelFilter).OfClass(typeof(WallSweep)).OfCategory(BuiltInCategory.OST_Cornices);
            IList<Element> boarderList = boardCollector.ToElements();
            //获取所有墙面构件
            foreach (Element element in wallList)
            {
                Wall wall = element as Wall;
                if (wall?.LookupParameter(RoomPeriphery) != null)
                {
                    if (wall.LookupParameter(RoomPeriphery).AsInteger().Equals(0))
                    {
                        // Walls already stamped through a door or window keep that value and are
                        // not retested against this room.
                        if (!(haveAddParams.Count != 0 && haveAddParams.Contains(element)))
                        {
                            if (HyRoomUtils.WallInsertRoom(wall, loops, room))
                            {
                                //添加房间名称和号
                                AddParamter(wall, room);
                            }
                        }
                    }
                }
            }
            foreach (Element element in floorList)
            {
                if (!haveAddParams.Contains(element))
                {
                    // Structural-foundation floors are tested regardless of RoomPeriphery. Other
                    // floors must have that parameter set to 0, and a missing parameter skips
                    // them.
                    if (!(element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation))
                    {
                        if (element.LookupParameter(RoomPeriphery) == null || !element.LookupParameter(RoomPeriphery).AsInteger().Equals(0))
                        {
                            continue;
                        }
                    }
                    if (HyRoomUtils.BoardInsertRoom(element, loops))
                    {
                        //添加房间名称和号
                        AddParamter(element, room);
                    }
                }
            }
            // Cornice sweeps are not checked against the skip list, so each one is tested against
            // every room and written by every room that claims it.
            foreach (Element element in boarderList)
            {
                if (HyRoomUtils.BaseBoardInsertRoom(element, room))
                {
                    //添加房间名称和号
                    AddParamter(element, room);
                }
            }
        }

        /// <summary>
        /// 向窗添加房间名称
        /// </summary>
        /// <param name="windows"></param>
        /// <param name="iProgress"></param>
        /// <returns></returns>
        public List<Element> WindowsAddRoomName(IList<Element> windows, IProgress<int> iProgress)
        {
            List<Element> addedElements = new List<Element>();
            foreach (Element element in windows)
            {
                FamilyInstance familyInstance = element as FamilyInstance;
                //获取房间
                Room room = familyInstance?.Room;
                // Same flow as DoorAddRoomName: the instance and its touching non-boundary
                // elements get the room's values.
                if (room != null && room.Location != null)
                {
                    //添加参数
                    AddParamter(familyInstance, room);
                    List<Element> interElements = InterElements(familyInstance);
                    foreach (Element addedElement in interElements)
                    {
                        AddParamter(addedElement, room);
                    }
                    addedElements.AddRange(interElements);
                }
                iProgress.Report(1);
                ThreadingProgressHelper.ProcessMessages();
            }
            return addedElements;
        }

        /// <summary>
        /// 获取与构件包围盒相交且不作为房间边界的构件
        /// </summary>
        /// <returns></returns>
        public List<Element> InterElements(Element element)
        {
            List<Element> addedElements = new List<Element>();
            // A null view asks for the model bounding box. Its Min and Max are in the box's own
            // coordinates, so they are mapped through its Transform before building the outline.
            BoundingBoxXYZ bbox = element.get_BoundingBox(null);
            bbox.Min = bbox.Transform.OfPoint(bbox.Min);
            bbox.Max = bbox.Transform.OfPoint(bbox.Max);
            BoundingBoxIntersectsFilter boundingBoxFilter = new BoundingBoxIntersectsFilter(new Outline(bbox.Min, bbox.Max));
            // Element types are excluded because they have no location and no room.
            IList<Element> interList = new FilteredElementCollector(document).WherePasses(boundingBoxFilter).WhereElementIsNotElementType().ToElements();
            foreach (Element touchingElement in interList)
            {
                if (touchingElement.LookupParameter(RoomPeriphery) != null)
                {
                    // Only elements explicitly marked with RoomPeriphery 0 are kept. A missing
                    // parameter or any other value excludes the element.
                    if (touchingElement.LookupParameter(RoomPeriphery).AsInteger().Equals(0))
                    {
                        addedElements.Add(touchingElement);
                    }
                }
            }
            return addedElements;
        }
    }
}
