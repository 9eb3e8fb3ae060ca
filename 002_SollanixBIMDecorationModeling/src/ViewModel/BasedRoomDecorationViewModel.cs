/*
 * Edits decoration for one Revit room face by face. The room's boundary elements become numbered
 * vertical items, followed by a ceiling item and a floor item, and the user works on one item at a
 * time, choosing technology items and base and top levels. The editor fields inherited from the
 * base view model hold only the selected item's settings. When the selection changes,
 * CurrentItemChanged writes those fields back into the previously selected item, which it finds
 * through LastSelectELementName, and then loads the new item. OkClick commits the current item,
 * and Modeling packs every configured item into a request that the external event hands to
 * RequestHandler.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.BIM.Decoration.Modeling.ExternalEvent;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem;
using DevExpress.Xpf.Core;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.Model.BusiModel.DataManager;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    public class BasedRoomDecorationViewModel : ProcessBaseViewModel
    {
        private RequestHandler _handler;
        private Autodesk.Revit.UI.ExternalEvent _exEvent;
        private Room _roomEle;
        /// <summary>
        /// Vertical items come first, then the ceiling, then the floor; the list is built once in
        /// the constructor.
        /// </summary>
        private List<BasedRoomDecorationItem> _roomBoundElements;
        private BasedRoomDecorationItem _selectRoomBoundELement;
        /// <summary>
        /// Holds the name of the item whose settings are currently in the editor fields. Names are
        /// unique, so CurrentItemChanged can find the previous item by name after the binding has
        /// already replaced SelectRoomBoundELement.
        /// </summary>
        private string _lastSelectELementName;
        /// <summary>
        /// Holds the levels as they stood right after construction. An item without stored
        /// technology items shows these levels instead of inheriting the previous item's levels.
        /// </summary>
        private Level _originalBaseLevel;
        private Level _originalTopLevel;
        /// <summary>
        /// Cleared when a selection change is refused because the top level is lower than the base
        /// level, and set again by the next change that passes.
        /// </summary>
        private bool _isOkEnabled;
        public BasedRoomDecorationViewModel(Room roomElement, UIApplication uiApplication, Document document, RequestHandler handler, Autodesk.Revit.UI.ExternalEvent exEvent) : base(roomElement, uiApplication, document)
        {
            Handler = handler;
            ExEvent = exEvent;
            RoomEle = roomElement;
            initDepotList = DataManager.DepotDocumentManager.DepotDocument.TechnologyDepotList;
            RoomBoundElements = new List<BasedRoomDecorationItem>();
            // Vertical mode matches the first selected entry when the room has at least one
            // boundary element. With none, the ceiling is selected while this flag stays true.
            VerticalTechnology = true;
            InitData();
            GetRoomBoundaryElement();
            // Captured after InitData and the boundary scan; CurrentItemChanged restores these
            // levels for any item that has no stored settings.
            OriginalBaseLevel = BaseLevel;
            OriginalTopLevel = TopLevel;
            IsOkEnabled = true;
        }
        public RequestHandler Handler
        {
            get
            {
                return _handler;
            }
            set
            {
                if (_handler == value)
                {
                    return;
                }
                _handler = value;
                RaisePropertyChanged(nameof(Handler));
            }
        }
        public Autodesk.Revit.UI.ExternalEvent ExEvent
        {
            get
            {
                return _exEvent;
            }
            set
            {
                if (_exEvent == value)
                {
                    return;
                }
                _exEvent = value;
                RaisePropertyChanged(nameof(ExEvent));
            }
        }
        public Room RoomEle
        {
            get
            {
                return _roomEle;
            }
            set
            {
                if (_roomEle == value)
                {
                    return;
                }
                _roomEle = value;
                RaisePropertyChanged(nameof(RoomEle));
            }
        }

        public List<BasedRoomDecorationItem> RoomBoundElements
        {
            get
            {
                return _roomBoundElements;
            }
            set
            {
                if (_roomBoundElements == value)
                {
                    return;
                }
                _roomBoundElements = value;
                RaisePropertyChanged(nameof(RoomBoundElements));
            }
        }
        public BasedRoomDecorationItem SelectRoomBoundELement
        {
            get
            {
                return _selectRoomBoundELement;
            }
            set
            {
                if (_selectRoomBoundELement == value)
                {
                    return;
                }
                _selectRoomBoundELement = value;
                RaisePropertyChanged(nameof(SelectRoomBoundELement));
            }
        }
        public string LastSelectELementName
        {
            get
            {
                return _lastSelectELementName;
            }
            set
            {
                if (String.Equals(_lastSelectELementName, value))
                {
                    return;
                }
                _lastSelectELementName = value;
                RaisePropertyChanged(nameof(LastSelectELementName));
            }
        }

        public Level OriginalBaseLevel
        {
            get
            {
                return _originalBaseLevel;
            }
            set
            {
                if(_originalBaseLevel == value)
                {
                    return;
                }
                _originalBaseLevel = value;
                RaisePropertyChanged(nameof(OriginalBaseLevel));
            }
        }

        public Level OriginalTopLevel
        {
            get
            {
                return _originalTopLevel;
            }
            set
            {
                if(_originalTopLevel == value)
                {
                    return;
                }
                _originalTopLevel = value;
                RaisePropertyChanged(nameof(OriginalTopLevel));
            }
        }
        public bool IsOkEnabled
        {
            get
            {
                return _isOkEnabled;
            }
            set
            {
                if (_isOkEnabled == value)
                {
                    return;
                }
                _isOkEnabled = value;
                RaisePropertyChanged(nameof(IsOkEnabled));
            }
        }

        /// <summary>
        /// Returns the current VerticalTechnology flag, so the mode follows the selected item
        /// instead of being fixed, as it is in HorizontalProcessViewModel.
        /// </summary>
        protected override bool GetIsVerticalTechnology()
        {
            return VerticalTechnology;
        }

        #region 业务处理
        public void GetRoomBoundaryElement()
        {
            var boundSegs = new List<BoundarySegment>();
            HyRoomUtils.GetBoundaryCurves(RoomEle, boundSegs);
            // Several segments can come from one element, so the ids are de-duplicated and each
            // element yields exactly one item.
            var boundElems = boundSegs.Select(p => p.ElementId).ToList().Distinct().ToList();
            int idx = 1;
            foreach (var elemId in boundElems)
            {
                var elem = rvtDoc.GetElement(elemId);
                // Ids that do not resolve in the document are skipped without consuming a number,
                // so names stay consecutive. For example, elements A, a missing one, then B are
                // numbered 1 and 2.
                if (elem == null)
                {
                    continue;
                }
                var boundEle = new BasedRoomDecorationItem
                {
                    ElementName = "立面" + idx,
                    ElementType = "垂直面",
                    ElementId = elemId
                };
                idx++;
                RoomBoundElements.Add(boundEle);
            }
            // The ceiling and floor items get no ElementId. CurrentItemChanged treats an item with
            // a null ElementId as horizontal, and Modeling picks out these two items by name.
            var ceilBasedRoomDecoration = new BasedRoomDecorationItem
            {
                ElementName = "天花板",
                ElementType = "水平面"
            };

            var floorBasedRoomDecoration = new BasedRoomDecorationItem
            {
                ElementName = "地板",
                ElementType = "水平面"
            };

            RoomBoundElements.Add(ceilBasedRoomDecoration);
            RoomBoundElements.Add(floorBasedRoomDecoration);
            // The first entry is selected and remembered as the current item, so the first
            // CurrentItemChanged call saves the editor's settings into it.
            SelectRoomBoundELement = RoomBoundElements[0];
            LastSelectELementName = SelectRoomBoundELement.ElementName;
        }

        /// <summary>
        /// Performs a linear search by name and returns null when no item matches
        /// LastSelectELementName.
        /// </summary>
        public BasedRoomDecorationItem GetDecorationItemWithName()
        {
            foreach (var roomBoundElement in RoomBoundElements)
            {
                if (roomBoundElement.ElementName.Equals(LastSelectELementName))
                {
                    return roomBoundElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends to DepotList without clearing it, so callers clear it first. Depots with an
        /// empty TechnologyType are skipped. The rest are kept when their type contains the
        /// vertical marker in vertical mode, or the horizontal marker otherwise, using an ordinal
        /// substring search.
        /// </summary>
        public void RefreshTechnogyDepotList()
        {
            VerticalTechnology = GetIsVerticalTechnology();
            if (initDepotList != null && initDepotList.Count > 0)
            {
                //隐藏不能用的面部或者底部工艺
                foreach (TechnologyDepot depot in initDepotList)
                {
                    if (string.IsNullOrEmpty(depot.TechnologyType))
                    {
                        continue;
                    }
                    if ((VerticalTechnology && depot.TechnologyType.IndexOf("垂直", StringComparison.Ordinal) >= 0) || (!VerticalTechnology && depot.TechnologyType.IndexOf("水平", StringComparison.Ordinal) >= 0))
                    {
                        DepotList.Add(depot);
                    }
                }
            }
        }
        #endregion

        #region Command
        [Command]
        public void CurrentItemChanged(object paramObj)
        {
            if (SelectRoomBoundELement == null)
            {
                return;
            }
            var lastSelectRoomBoundELement = GetDecorationItemWithName();
            // The check applies to the settings being left. If a vertical item has its top level
            // below its base level, the selection is reverted, OK is disabled and nothing is
            // saved.
            if (VerticalTechnology && MathCalcFunc.CompareValue(TopLevel.Elevation, BaseLevel.Elevation) < 0)
            {
                DXMessageBox.Show("顶部约束高度不能低于底部约束!", "温馨提示", MessageBoxButton.OK);
                SelectRoomBoundELement = lastSelectRoomBoundELement;
                IsOkEnabled = false;
                return;
            }
            IsOkEnabled = true;
            // The first save deep-copies the editor's items through DataContractSerializer, with
            // TechnologyItem and MaterialDepot as known types, so the stored list shares no
            // objects with the editor. Once stored, the editor is given that same list further
            // down, so later edits land in it directly.
            if (lastSelectRoomBoundELement.TechnologyItemList == null)
            {
                lastSelectRoomBoundELement.TechnologyItemList = new List<TechnologyItem>();
                for (var i = 0; i < TechnologyItemList.Count; i++)
                {
                    var itemCopy = ObjectCopier.DeepCopyWithDataContractSerializer(TechnologyItemList[i], new Type[] { typeof(TechnologyItem), typeof(MaterialDepot) });
                    lastSelectRoomBoundELement.TechnologyItemList.Add(itemCopy);
                }
            }
            // Levels are stored on every switch, including for horizontal items, whose top level
            // is never checked.
            lastSelectRoomBoundELement.BaseLevel = BaseLevel;
            lastSelectRoomBoundELement.TopLevel = TopLevel;
            var elems = new List<ElementId>();
            // From here the new item is loaded. An item with an ElementId is a boundary element
            // and is shown and selected in the Revit view; an item without one is the ceiling or
            // the floor.
            var elemId = SelectRoomBoundELement?.ElementId;
            LastSelectELementName = SelectRoomBoundELement?.ElementName;
            if (elemId != null)
            {
                VerticalTechnology = true;
                elems.Add(elemId);
                DocumentManager.UiDocument.ShowElements(elems);
                DocumentManager.UiDocument.Selection.SetElementIds(elems);
            }
            else
            {
                VerticalTechnology = false;
            }
            // The depot list is rebuilt for the new mode and the editor is reset to empty with the
            // original levels. It is then filled from the item's stored settings, if it has any.
            DepotList.Clear();
            RefreshTechnogyDepotList();
            TechnologyItemList = new List<TechnologyItem>();
            TechnologyDepot = new TechnologyDepot();

            BaseLevel = OriginalBaseLevel;
            TopLevel = OriginalTopLevel;
            //如果存在对应的工艺做法，那需要显示工艺做法和标高
            if (SelectRoomBoundELement.TechnologyItemList != null)
            {
                TechnologyItemList = SelectRoomBoundELement.TechnologyItemList;
                BaseLevel = SelectRoomBoundELement.BaseLevel;
                TopLevel = SelectRoomBoundELement.TopLevel;
            }
            RaisePropertiesChanged(nameof(DepotList));
            RaisePropertiesChanged(nameof(TechnologyItemList));
        }

        [Command]
        public override void OkClick(object paramObj)
        {
            var form = paramObj as Window;
            if (form == null)
            {
                return;
            }
            if (VerticalTechnology && MathCalcFunc.CompareValue(TopLevel.Elevation, BaseLevel.Elevation) < 0)
            {
                DXMessageBox.Show("顶部约束高度不能低于底部约束!", "温馨提示", MessageBoxButton.OK);
                return;
            }
            if (SelectRoomBoundELement.TechnologyItemList == null)
            {
                SelectRoomBoundELement.TechnologyItemList = new List<TechnologyItem>();
                for (var i = 0; i < TechnologyItemList.Count; i++)
                {
                    var itemCopy = ObjectCopier.DeepCopyWithDataContractSerializer(TechnologyItemList[i], new Type[] { typeof(TechnologyItem), typeof(MaterialDepot) });
                    SelectRoomBoundELement.TechnologyItemList.Add(itemCopy);
                }
            }
            SelectRoomBoundELement.BaseLevel = BaseLevel;
            SelectRoomBoundELement.TopLevel = TopLevel;
            Modeling();
            form.Close();
        }

        /// <summary>
        /// Fills a seven-slot array for the handler: the room in a one-element list, the vertical
        /// items keyed by their element id's integer value, the document, the ceiling and floor
        /// technology lists, and the ceiling and floor base levels. Items with no technology items
        /// are skipped, so their slots stay null or they are missing from the dictionary.
        /// </summary>
        protected override void Modeling()
        {
            object[] details = new object[7];
            var boundaryElementsDic = new Dictionary<int, BasedRoomDecorationItem>();
            details[0] = new List<Room>() { RoomEle };
            details[2] = rvtDoc;
            foreach (var boundItem in RoomBoundElements)
            {
                if (boundItem.TechnologyItemList == null || boundItem.TechnologyItemList.Count <= 0)
                {
                    continue;
                }
                // Items are routed by name: the ceiling and floor names fill fixed slots, and
                // every other name is a boundary element. Ids were de-duplicated when the list was
                // built, so each dictionary key is unique.
                switch (boundItem.ElementName)
                {
                    case "天花板":
                        details[3] = boundItem.TechnologyItemList;
                        details[5] = boundItem.BaseLevel;
                        break;
                    case "地板":
                        details[4] = boundItem.TechnologyItemList;
                        details[6] = boundItem.BaseLevel;
                        break;
                    default:
                        var ele = rvtDoc.GetElement(boundItem.ElementId);
                        boundaryElementsDic.Add(boundItem.ElementId.IntegerValue, boundItem);
                        break;
                }
            }
            //立面房间围合构件
            details[1] = boundaryElementsDic;
            // Raise only queues the external event. Revit later runs the handler with this request
            // in its API context, after this method has returned.
            Handler.Request.Make(RequestId.BasedRoomDecoration, details);
            ExEvent.Raise();
        }

        [Command]
        public override void CancelClick(object formObj)
        {
            var form = formObj as Window;
            if (form == null)
            {
                return;
            }
            form.Close();
        }
        #endregion
    }
}
