/*
 * Backs the small dialog that enters or edits one opening-width range for the lintel rows. One
 * constructor starts a new range at 800 to 2400; the other copies the bounds of an existing row
 * and remembers that row. OK checks the bounds against the shared row list before closing with a
 * true result, and Cancel closes with false. The caller reads MinHoleWidth and MaxHoleWidth
 * afterwards and applies them itself.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.ModBIM.CivilModel.AutoCreation;
using System.Windows;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using System.Collections.ObjectModel;
using Sollanix.QUAMEVIK.ToolKit.MVVM;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public class LintelHoleWidthViewModel : DevBaseViewModel
    {
        private int minHoleWidth;
        public int MinHoleWidth
        {
            get { return minHoleWidth; }
            set
            {
                if (minHoleWidth == value) { return; }
                minHoleWidth = value;
                RaisePropertyChanged("MinHoleWidth");
            }
        }
        private int maxHoleWidth;
        public int MaxHoleWidth
        {
            get { return maxHoleWidth; }
            set
            {
                if (maxHoleWidth == value) { return; }
                maxHoleWidth = value;
                RaisePropertyChanged("MaxHoleWidth");
            }
        }
        //过梁列表
        private ObservableCollection<LintelTypeItem> lintelItems;
        public ObservableCollection<LintelTypeItem> LintelItems
        {
            get => lintelItems;
            set
            {
                if (lintelItems == value) { return; }
                lintelItems = value;
                RaisePropertyChanged("LintelItems");
            }
        }

        private LintelTypeItem curLintelTypeItem;
        public LintelTypeItem CurLintelTypeItem
        {
            get => curLintelTypeItem;
            set
            {
                if (curLintelTypeItem == value) { return; }
                curLintelTypeItem = value;
                RaisePropertyChanged("CurLintelTypeItem");
            }
        }
        public LintelHoleWidthViewModel(ObservableCollection<LintelTypeItem> lintelItems)
        {
            MinHoleWidth = 800;
            MaxHoleWidth = 2400;
            LintelItems = lintelItems;
            // A fresh item is never in the list, so in add mode every existing row takes part in
            // the overlap check.
            CurLintelTypeItem = new LintelTypeItem();
        }
        public LintelHoleWidthViewModel(ObservableCollection<LintelTypeItem> lintelItems, LintelTypeItem curItem)
        {
            MinHoleWidth = curItem.MinHoleWidth;
            MaxHoleWidth = curItem.MaxHoleWidth;
            LintelItems = lintelItems;
            // The row being edited; the overlap check skips it by reference.
            CurLintelTypeItem = curItem;
        }

        #region 按钮事件
        [Command]
        public void OkButtonClick(object param)
        {
            var win = param as Window;
            if (win != null)
            {
                if (!CheckHoleWidthIsValid())
                {
                    return ;
                }
                // Setting DialogResult on a window shown with ShowDialog closes it and makes
                // ShowDialog return true; on invalid input the window stays open.
                win.DialogResult = true;
            }
        }
        [Command]
        public void CancelButtonClick(object param)
        {
            var win = param as Window;
            if (win != null)
            {
                win.DialogResult = false;
            }
        }
        #endregion
        #region 检查输入合法性
        private bool CheckHoleWidthIsValid()
        {
            //1.检查数字有效性
            if (MinHoleWidth >= MaxHoleWidth ||
                MinHoleWidth < 0 || MaxHoleWidth < 0)
            {
                // Requires a strictly increasing, non-negative range, so equal bounds such as 1000
                // to 1000 are rejected.
                MessageBox.Show("开始宽度应小于结束宽度，且结束宽度和开始宽度必须大于等于0", "提示");
                return false;
            }
            //2.检查重复性并添加
            bool bool1 = CheckHoleWidthIsRepeat();
            if (bool1)
            {
                MessageBox.Show("洞口范围重复", "提示");
                return false;
            }
            return true;
        }

        //检查重复性
        private bool CheckHoleWidthIsRepeat()
        {
            // Ranges that share only an end point are allowed. Against an existing 800 to 2400:
            // 2400 to 3000 and 0 to 800 pass, while 1000 to 1200 lies inside and 2000 to 3000
            // crosses 2400, so both clash. An empty list yields false.
            bool bool1 = false; ;
            foreach (var item in LintelItems)
            {
                if (!ReferenceEquals(item, CurLintelTypeItem))
                {
                    if (this.MinHoleWidth < item.MinHoleWidth)
                    {
                        // The new range starts lower, so it clashes only if it reaches past the
                        // other range's start.
                        bool1 = this.MaxHoleWidth > item.MinHoleWidth ? true : false;
                    }
                    else if (this.MaxHoleWidth > item.MaxHoleWidth)
                    {
                        // The new range starts inside or above and ends higher, so it clashes only
                        // if it starts before the other range's end.
                        bool1 = this.MinHoleWidth < item.MaxHoleWidth ? true : false;
                    }
                    else
                    {
                        // Otherwise the new range lies within the existing one.
                        bool1 = true;
                    }
                    if (bool1)
                    {
                        // Stops at the first clash, so a later row without overlap cannot reset
                        // the result.
                        break;
                    }
                }
            }
            return bool1;
        }
        #endregion

    }
}
