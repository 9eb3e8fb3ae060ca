/*
 * Edits a list of default widths shown as rows. The constructor wraps each given double in a row
 * item. AddItem appends a new row and selects it, DeleteItem removes the rows held in
 * CurSelectedItem, and OkBtn validates the list before closing the window passed as its parameter.
 * WidthList holds all rows, CurSelectedItem the rows chosen for deletion, and SelectItem the
 * single current row. Validation rejects any width above 10000 and any two widths that are equal
 * after truncation to int.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;

    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Xpf.Core;

    using Sollanix.QUAMEVIK.ToolKit.MVVM;
    using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;

    public class DefaultWidthViewModel : DevBaseViewModel
    {
        private ObservableCollection<DefaultWidthViewModelItem> widthList;
        /// <summary>
        /// Rows chosen for deletion. The constructor starts it empty and DeleteItem reads it.
        /// </summary>
        private ObservableCollection<DefaultWidthViewModelItem> curSelectedItem;
        /// <summary>
        /// The single current row; AddItem points it at the row it just added.
        /// </summary>
        private DefaultWidthViewModelItem selectItem;

        public DefaultWidthViewModel(List<double> widthList)
        {
            this.WidthList = new ObservableCollection<DefaultWidthViewModelItem>();
            this.CurSelectedItem = new ObservableCollection<DefaultWidthViewModelItem>();
            // Rows keep the order of the passed list, and an empty list gives no rows.
            foreach (var item in widthList)
            {
                this.WidthList.Add(new DefaultWidthViewModelItem() { Width = item});
            }
            
        }
        public ObservableCollection<DefaultWidthViewModelItem> WidthList
        {
            get
            {
                return this.widthList;
            }

            set
            {
                if (this.widthList == value)
                {
                    return;
                }

                this.widthList = value;
                this.RaisePropertyChanged("WidthList");
            }
        }

        public ObservableCollection<DefaultWidthViewModelItem> CurSelectedItem
        {
            get
            {
                return this.curSelectedItem;
            }

            set
            {
                if (this.curSelectedItem == value)
                {
                    return;
                }

                this.curSelectedItem = value;
                this.RaisePropertyChanged("CurSelectedItem");
            }
        }

        public DefaultWidthViewModelItem SelectItem
        {
            get
            {
                return this.selectItem;
            }

            set
            {
                if (this.selectItem == value)
                {
                    return;
                }

                this.selectItem = value;
                this.RaisePropertyChanged("SelectItem");
            }
        }

        [Command]
        public void AddItem(object param)
        {
            // A new row is set 100 wider than the last row, so 2400 gives 2500. An empty list
            // counts its last width as 0.
            var lastWidth = this.WidthList.Count > 0 ? this.WidthList[this.WidthList.Count - 1].Width : 0;
            var width = lastWidth+100;
            var model =new DefaultWidthViewModelItem() { Width = width };
            this.WidthList.Add(model);
            this.SelectItem = model;
        }

        [Command]
        public void DeleteItem(object param)
        {
            if (this.CurSelectedItem.Count > 0)
            {
                // The loop counts down from the end, so the index stays in range even if
                // CurSelectedItem shrinks while rows are removed. Remove ignores a chosen item
                // that is not in WidthList.
                for (var i = this.CurSelectedItem.Count - 1; i > -1; i--)
                {
                    this.WidthList.Remove(this.CurSelectedItem[i]);
                }
            }
        }

        [Command]
        public void OkBtn(object param)
        {
            // The command needs the dialog's Window as its parameter; any other value ends it with
            // the window left open.
            var win = param as Window;
            if (win == null)
            {
                return;
            }
            bool isBigThan10000 = false;
            foreach (var item in WidthList)
            {
                var count = 0;
                // A width over 10000 breaks out of the loop before that row's duplicate check.
                // With [12000, 2400, 2400] the too-wide message shows, while with [2400, 2400,
                // 12000] the duplicate message shows first.
                if (item.Width > 10000)
                {
                    isBigThan10000 = true;
                    break;
                }
                foreach (var m in WidthList)
                {
                    // Widths are truncated to int before comparing, so 2400.3 and 2400.9 count as
                    // equal. Every item matches itself, so a duplicate needs a count of 2.
                    if ((int)item.Width == (int)m.Width)
                    {
                        count++;
                    }
                }

                if (count >= 2)
                {
                    DXMessageBox.Show("宽度重复不能保存！", "修改参数)", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
            }

            if (isBigThan10000)
            {
                DXMessageBox.Show("宽度超过10m！", "修改参数)", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            // Only reached when both checks pass; the window then closes with DialogResult true.
            win.DialogResult = true;
            win.Close();
        }

    }
}
