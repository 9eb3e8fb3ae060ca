/*
 * Backs a dialog where the user edits a list of default widths. The constructor wraps each
 * incoming width in an item for WidthList. AddItem appends a new width and selects it, and
 * DeleteItem removes every item the view has placed in CurSelectedItem. OkBtn checks the list
 * before closing the window with a positive result, refusing when two widths share the same
 * integer part or when any width exceeds 10000 mm.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    /// <summary>
    /// 修改默认宽度的视图模型
    /// </summary>
    public class DefaultWidthViewModel : DevBaseViewModel
    {
        /// <summary>宽度集合</summary>
        private ObservableCollection<DefaultWidthViewModelItem> _widthList;

        /// <summary>当前选择的列表集合</summary>
        private ObservableCollection<DefaultWidthViewModelItem> _curSelectedItem;

        /// <summary>被选择的对象</summary>
        private DefaultWidthViewModelItem _selectItem;

        /// <summary>构造函数</summary>
        public DefaultWidthViewModel(List<double> widthList)
        {
            // CurSelectedItem starts empty, so DeleteItem removes nothing until the view fills it
            // with the selected rows.
            WidthList = new ObservableCollection<DefaultWidthViewModelItem>();
            CurSelectedItem = new ObservableCollection<DefaultWidthViewModelItem>();
            // 添加几个对象
            foreach (var width in widthList)
            {
                // Widths keep the caller's order and duplicates are accepted here; they are only
                // caught when OkBtn runs.
                WidthList.Add(new DefaultWidthViewModelItem { Width = width });
            }

        }

        /// <summary>宽度集合</summary>
        public ObservableCollection<DefaultWidthViewModelItem> WidthList
        {
            get => _widthList;
            set
            {
                // Reference comparison: assigning the same collection instance raises no change
                // notification.
                if (_widthList == value) return;
                _widthList = value;
                RaisePropertyChanged(nameof(WidthList));
            }
        }

        /// <summary>当前选择的列表集合</summary>
        public ObservableCollection<DefaultWidthViewModelItem> CurSelectedItem
        {
            get => _curSelectedItem;
            set
            {
                if (_curSelectedItem == value) return;
                _curSelectedItem = value;
                RaisePropertyChanged(nameof(CurSelectedItem));
            }
        }

        /// <summary>
        /// 被选择的对象
        /// </summary>
        public DefaultWidthViewModelItem SelectItem
        {
            get => _selectItem;
            set
            {
                if (_selectItem == value) return;
                _selectItem = value;
                RaisePropertyChanged(nameof(SelectItem));
            }
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void AddItem(object param)
        {
            // Proposes the last width plus 100, or 100 when the list is empty. Example: last width
            // 800 gives 900.
            var lastWidth = WidthList.Count > 0 ? WidthList[WidthList.Count - 1].Width : 0;
            var width = lastWidth + 100;
            var item = new DefaultWidthViewModelItem { Width = width };
            WidthList.Add(item);
            // Selecting the new item raises SelectItem's change notification so the bound view can
            // move to the added row.
            SelectItem = item;
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void DeleteItem(object param)
        {
            if (CurSelectedItem.Count > 0)
            {
                // Walking the selection from its last index keeps the remaining indexes valid
                // should the selection shrink as rows leave WidthList.
                for (var index = CurSelectedItem.Count - 1; index > -1; index--)
                {
                    WidthList.Remove(CurSelectedItem[index]);
                }
            }
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void OkBtn(object param)
        {
            // Called with anything other than a window, the command neither validates nor closes.
            if (!(param is Window window)) return;
            var isNeedNotify = false;
            foreach (var item in WidthList)
            {
                var count = 0;
                // The scan stops at the first width above 10000, but a duplicate found for an
                // earlier item is reported first and takes priority over the size message.
                if (item.Width > 10000)
                {
                    isNeedNotify = true;
                    break;
                }

                // Compares truncated values across the whole list, the item itself included, so
                // count is at least 1 and reaching 2 means another entry shares it. Example: 800.4
                // and 800.9 both become 800 and are treated as duplicates.
                foreach (var item2 in WidthList)
                {
                    if ((int)item.Width == (int)item2.Width)
                    {
                        count++;
                    }
                }
                if (count >= 2)
                {
                    DXMessageBox.Show("宽度重复！请重新输入", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
            }

            if (isNeedNotify)
            {
                DXMessageBox.Show("宽度大于 10000 mm 不允许", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            
            window.DialogResult = true;
            window.Close();
        }
    }
}
