/*
 * Lists the rooms of a Revit document in a room-finding dialog and lets the user jump to one of
 * them. InitRoomData fills RoomItems with a wrapper for each room that has a location.
 * LocateButton shows and selects the grid's current room in Revit, RefreshButton rebuilds the list
 * and rebinds the grid, and CloseButton closes the window passed as its parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem;
using Sollanix.QUAMEVIK.ToolKit.MVVM;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    /// <summary>
    /// 房间查找界面的ViewModel
    /// </summary>
    public class RoomFindViewModel : DevBaseViewModel
    {
        private UIDocument UIdocument;
        private ObservableCollection<RoomFindViewModelItem> roomItems;
        /// <summary>
        /// 初始化弹窗数据
        /// </summary>
        /// <param name="uiDocument">UI文档对象</param>
        public RoomFindViewModel(UIDocument uiDocument)
        {
            this.UIdocument = uiDocument;
            this.RoomItems = new ObservableCollection<RoomFindViewModelItem>();
            this.InitRoomData();
        }

        /// <summary>
        /// 房间项集合
        /// </summary>
        public ObservableCollection<RoomFindViewModelItem> RoomItems
        {
            get => roomItems;
            set
            {
                if (roomItems == value)
                {
                    return;
                }

                roomItems = value;
                RaisePropertyChanged(nameof(RoomItems));
            }
        }

        public void InitRoomData()
        {
            // The same collection instance is cleared and refilled, so bindings to RoomItems stay
            // attached.
            RoomItems.Clear();

            FilteredElementCollector roomCollector = new FilteredElementCollector(UIdocument.Document);
            RoomFilter filter = new RoomFilter();
            ICollection<Element>roomElements = roomCollector.WherePasses(filter).ToElements();
            foreach (Element element in roomElements)
            {
                Room room = element as Room;
                // Rooms without a location, such as unplaced ones, are skipped; the
                // null-conditional also skips any element that is not a Room.
                if (room?.Location == null)
                {
                    continue;
                }
                RoomFindViewModelItem itemInfo = new RoomFindViewModelItem()
                {
                    RoomElement = room
                };
              
                this.RoomItems.Add(itemInfo);
            }

        }
        /// <summary>
        /// 房间定位功能
        /// </summary>
        /// <param name="parameter">GridControl网格</param>
        [Command]
        public void LocateButton(object parameter)
        {
            GridControl gridControl = parameter as GridControl;
            if (gridControl?.SelectedItem is RoomFindViewModelItem)
            {
                RoomFindViewModelItem roomItem = (gridControl.SelectedItem as RoomFindViewModelItem);
                ICollection<ElementId> roomIdList = new List<ElementId>();
                // A room deleted after the list was built makes these Revit calls fail, and the
                // catch turns that into a message asking the user to refresh.
                try
                {
                    ElementId roomId = roomItem.RoomElement.Id;
                    if (roomId != null)
                    {
                        roomIdList.Add(roomId);
                    }
                    // ShowElements brings the room into view, and the selection is then set to the
                    // same single id.
                    this.UIdocument.ShowElements(roomIdList);
                    this.UIdocument.Selection.SetElementIds(roomIdList);
                }
                catch (Exception)
                {
                    DXMessageBox.Show("定位构件出现问题，可能是构件已删除，请刷新界面重试！！", "提示", System.Windows.MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                }
            }
        }
        [Command]
        public void RefreshButton(object parameter)
        {
            if (parameter is GridControl datagrid)
            {
                this.InitRoomData();
                // RoomItems is still the same instance after InitRoomData, so reassigning it and
                // updating the layout make the grid redraw.
                datagrid.ItemsSource = this.RoomItems;
                datagrid.UpdateLayout();
            }
        }
        [Command]
        public void CloseButton(object parameter)
        {
            if (parameter is Window window)
            {
                window.Close();
            }
        }
    }
}
