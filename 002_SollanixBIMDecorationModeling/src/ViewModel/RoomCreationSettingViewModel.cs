/*
 * Backs a room-creation dialog. It lists the document's level names in elevation order and lets
 * the user choose either the active view's level or any set of levels, plus a minimum area. On OK
 * it places a room in each enclosed plan circuit on those levels that has no room yet and is large
 * enough. Each new room gets the next higher level as its upper limit, the name in RoomName, and a
 * tag in each floor or engineering plan view of its level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    /// <summary>
    /// 房间创建的上下文对象类
    /// </summary>
    public class RoomCreationSettingViewModel : DevBaseViewModel
    {
        private const string RoomName = "房间";
        /// <summary>
        /// Levels sorted by ascending elevation; GetNextLevel depends on this order to find the
        /// level above.
        /// </summary>
        private List<Level> allLevelList;

        private Document doc;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="document">文档</param>
        public RoomCreationSettingViewModel(Document document)
        {
            doc = document;

            // Levels must exist before InitLevel, which appends to it. SelectedLevels is filled
            // afterwards, so every level name starts selected. MinRoomArea is compared against
            // areas converted to square metres.
            DisposeOnCurFloor = true;
            Levels = new List<string>();
            MinRoomArea = 1;
            InitLevel();
            SelectedLevels = new List<object>();
            SelectedLevels.AddRange(Levels);
        }

        /// <summary>
        /// 当前选中的楼层是否有效
        /// </summary>
        public bool CanCreateRoom
        {
            get
            {
                // Creation is allowed in current-floor mode, or when at least one level is
                // selected. For example, with the mode off and nothing selected, this is false.
                var canCreate = DisposeOnCurFloor ||
                                SelectedLevels != null &&
                                SelectedLevels.Count > 0;

                return canCreate;
            }
        }

        /// <summary>
        /// 当前楼层
        /// </summary>
        public bool DisposeOnCurFloor
        {
            get => GetProperty(() => DisposeOnCurFloor);
            set
            {
                if (DisposeOnCurFloor == value)
                {
                    return;
                }
                SetProperty(() => DisposeOnCurFloor, value);
                RaisePropertyChanged(nameof(CanCreateRoom));
                RaisePropertyChanged(nameof(DisposeOnCurFloor));
            }
        }

        /// <summary>
        /// 标高列表
        /// </summary>
        public List<string> Levels
        {
            get => _levels;
            set
            {
                if (_levels == value)
                {
                    return;
                }

                _levels = value;
                RaisePropertyChanged(nameof(Levels));
            }
        }

        /// <summary>
        /// 最小面积
        /// </summary>
        public double MinRoomArea
        {
            get => _minRoomArea;
            set
            {
                if (_minRoomArea == value)
                {
                    return;
                }

                _minRoomArea = value;
                RaisePropertyChanged(nameof(MinRoomArea));
            }
        }

        /// <summary>
        /// 用于binding到listbox的多选
        /// </summary>
        public List<object> SelectedLevels
        {
            get => GetProperty(() => SelectedLevels);
            set
            {
                if (SelectedLevels == value)
                {
                    return;
                }
                SetProperty(() => SelectedLevels, value);
                RaisePropertyChanged(nameof(CanCreateRoom));
                RaisePropertyChanged(nameof(SelectedLevels));
            }
        }


        #region 顶部工具条

        /// <summary>
        /// Closes the dialog with a false result without creating rooms.
        /// </summary>
        [Command]
        public void CancelButtonClick(object param)
        {
            if (param is Window form)
            {
                form.DialogResult = false;
            }
        }

        /// <summary>
        /// 创建房间
        /// </summary>
        /// <param name="levelNames"></param>
        public void CreateRoom(List<object> levelNames)
        {
            // cnt counts rooms created across all chosen levels and is reported once at the end.
            int cnt = 0;

            var planTopologySet = doc.PlanTopologies;
            var viewCollector = new FilteredElementCollector(doc);
            viewCollector.OfClass(typeof(Autodesk.Revit.DB.View));
            var allViewList = viewCollector.ToElements();
            foreach (PlanTopology planTopology in planTopologySet)
            {
                // Levels are matched by name; List<object>.Contains ends in string equality, so
                // equal names match.
                if (levelNames.Contains(planTopology.Level.Name))
                {
                    Level nextLevel = GetNextLevel(planTopology.Level.Id.IntegerValue);

                    foreach (PlanCircuit planCircuit in planTopology.Circuits)
                    {
                        // The circuit area is scaled to square metres, rounded with RoundTo(...,
                        // -3), and compared with MinRoomArea within 0.001. Circuits that already
                        // hold a room are skipped. For example, with MinRoomArea 1, a 0.5 m²
                        // circuit is skipped and a 12 m² one gets a room.
                        double unitFactor = 1.0;
                        HyBuiltInUnitType.GetFootToScale(HyDisplayUnitType.DUT_SQUARE_METERS, out unitFactor);
                        double roundedArea = MathCalcFunc.RoundTo(planCircuit.Area * unitFactor, -3);

                        if (!planCircuit.IsRoomLocated && MathCalcFunc.CompareValue(roundedArea, MinRoomArea, 0.001) >= 0)
                        {
                            var createdRoom = doc.Create.NewRoom(planTopology.Level, planCircuit.GetPointInside());

                            // On the highest level there is no next level, so the room keeps its
                            // default upper limit.
                            if (nextLevel != null)
                            {
                                createdRoom.UpperLimit = nextLevel;
                                createdRoom.LimitOffset = 0.0;
                            }

                            // The tag is placed at the X and Y of the new room's location point.
                            LinkElementId linkid = new LinkElementId(createdRoom.Id);
                            LocationPoint roomLocation = createdRoom.Location as LocationPoint;
                            UV position = new UV(roomLocation.Point.X, roomLocation.Point.Y);

                            ElementId eid = null;
                            // A tag is added in every floor plan or engineering plan view
                            // generated from this level, so a level with two such views gets two
                            // tags.
                            foreach (var viewObj in allViewList)
                            {
                                Autodesk.Revit.DB.View v = viewObj as Autodesk.Revit.DB.View;
                                if(v?.GenLevel?.Id == planTopology.Level?.Id)
                                {
                                    if (v != null && v.ViewType == ViewType.FloorPlan || v != null && v.ViewType == ViewType.EngineeringPlan)
                                    {
                                        eid = v.Id;
                                        doc.Create.NewRoomTag(linkid, position, eid);
                                    }
                                }
                            }

                            createdRoom.get_Parameter(BuiltInParameter.ROOM_NAME).Set(RoomName);
                            cnt++;
                        }
                    }
                }
            }

            // The message is shown even when no room was created.
            DXMessageBox.Show($"成功布置房间{cnt}个", "信息", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        public Level GetNextLevel(int levelId)
        {
            // The loop stops before the last level, so the highest level returns null. For
            // example, with levels at elevations 0, 3 and 6, the id of the level at 3 returns the
            // level at 6, and the id of the level at 6 returns null.
            Level retval = null;
            for (int ii = 0; ii < allLevelList.Count - 1; ii++)
            {
                if (allLevelList[ii].Id.IntegerValue.Equals(levelId))
                {
                    retval = allLevelList[ii + 1];
                }
            }
            return retval;
        }

        public void InitLevel()
        {
            // Null entries are skipped. The list is sorted by elevation, and names go into Levels
            // in that same order.
            var levelCollector = new FilteredElementCollector(doc);
            var levelElements = levelCollector.OfClass(typeof(Level)).ToElements();

            allLevelList = new List<Level>();
            foreach (var level in levelElements)
            {
                if (level != null)
                {
                    allLevelList.Add((level as Level));
                }
            }
            allLevelList = allLevelList.OrderBy(o => o.Elevation).ToList();

            foreach (var level in allLevelList)
            {
                Levels.Add(level.Name);
            }
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        /// <param name="param">The param.</param>
        [Command]
        public void OkButtonClick(object param)
        {
            if (param is Window form)
            {
                // In current-floor mode only the active view's level is used. A view with no
                // GenLevel creates nothing and shows no message, yet the dialog still closes with
                // true.
                if (DisposeOnCurFloor)
                {
                    var curLevel = doc.ActiveView.GenLevel;
                    if (curLevel != null)
                    {
                        var levelName = curLevel.Name;
                        List<object> currentLv = new List<object>() { levelName };
                        CreateRoom(currentLv);
                    }
                }
                else
                {
                    CreateRoom(SelectedLevels);
                }

                form.DialogResult = true;
            }
        }
        #endregion

        /// <summary>
        /// 标高列表
        /// </summary>
        private List<string> _levels;
        /// <summary>
        /// 最小的房间面积
        /// </summary>
        private double _minRoomArea;
    }
}
