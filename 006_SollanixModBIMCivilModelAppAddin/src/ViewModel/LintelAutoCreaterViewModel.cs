/*
 * Drives the lintel arrangement dialog: it edits a collection of opening-width ranges held by the
 * LintelSettingData singleton and, once the base class has collected walls, runs LintelCreator
 * over them. The constructor loads the stored rows and builds the width drop-down from them. The
 * add, modify and delete commands change the rows, with add and modify going through a
 * LintelHoleWidthForm dialog that rejects overlapping ranges. ArrangementModeling writes the rows
 * back to the singleton, runs the creator inside one transaction group, and saves settings to file
 * only when that succeeds.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using Sollanix.ModBIM.CivilModel.AppAddin.View;
using Sollanix.ModBIM.CivilModel.AutoCreation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public class LintelAutoCreaterViewModel : IntelligentArrangementByWallBaseViewModel
    {
        #region 字段和属性
        //洞口宽度
        public string EditorWidth
        {
            // Stored through the DevExpress property bag; any new typed value is also appended to
            // WidthList, so it stays in the drop-down from then on.
            get => GetProperty(() => EditorWidth);
            set
            {
                if (string.Equals(EditorWidth,value,StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(() => EditorWidth, value);
                // Contains compares string values, so typing an existing width adds no second
                // entry.
                if (!WidthList.Contains(value))
                {
                    WidthList.Add(value);
                }
                RaisePropertyChanged("WidthList");
            }
        }

        //过梁配置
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
        //选中Item集合
        private ObservableCollection<LintelTypeItem> curSelectedItem;
        public ObservableCollection<LintelTypeItem> CurSelectedItem
        {
            get => curSelectedItem;
            set
            {
                if (curSelectedItem == value) { return; }
                curSelectedItem = value;
                RaisePropertyChanged("CurSelectedItem");
            }
        }
        //左上角已添加洞口宽度集合
        private ObservableCollection<string> widthList;
        public ObservableCollection<string> WidthList
        {
            get => widthList;
            set
            {
                if (widthList == value) { return; }
                widthList = value;
                RaisePropertyChanged("WidthList");
            }
        }
        #endregion
        #region 构造函数
        public LintelAutoCreaterViewModel(Document document, UIApplication uiApplication)
           : base(document, uiApplication)
        {
            TitleName = "过梁智能布置";
            InitLintelData();
        }
        #endregion

        //初始化窗体数据：将上次布置的记录回显在属性列表中
        public void InitLintelData()
        {
            // Rows come from the settings singleton, so they show what was last stored there.
            LintelItems = LintelSettingData.Instance().LintelTypeItems;
            CurSelectedItem = new ObservableCollection<LintelTypeItem>();
            // The drop-down always starts with the "全部" entry. Only that value is skipped below;
            // every other width is added once per row, in row order.
            WidthList = new ObservableCollection<string> { "全部" };
            //刚打开的过梁布置界面也会给洞口宽度这个下拉菜单添加上面的默认值，
            //所以应避免重复
            foreach (var wid in LintelItems)
            {
                if (!wid.LintelWidth.Equals("全部"))
                {
                    WidthList.Add(wid.LintelWidth);
                }
            }
        }

        //开始布置过梁的逻辑
        public override void ArrangementModeling()
        {
            //参数赋值
            LintelSettingData.Instance().LintelTypeItems = LintelItems;
            //计算逻辑
            TransactionGroup transaction = new TransactionGroup(doc);
            // All transactions opened inside Process are merged into one undo step by Assimilate;
            // any exception rolls the whole group back and is then reported to the user.
            try
            {
                // Starting the group inside the try means a failure to start is reported too, and
                // the status check below then skips the rollback.
                transaction.Start("过梁智能布置");
                //计算过梁
                var calculator = new LintelCreator(uiApp,
                     LintelSettingData.Instance(), Walls.Select(x => x as Element).ToList());
                // The base class filled Walls just before this call; the walls are passed upcast
                // to Element together with the singleton settings.
                calculator.Process();
                // Saving happens only after Process returns, so a failed run leaves the file
                // unchanged, although the singleton already holds the edited rows.
                LintelSettingData.Instance().SaveParamToFile();
                transaction.Assimilate();
            }
            catch (Exception ex)
            {
                // RollBack is attempted only while the group is still Started, so an exception
                // raised before Start or after Assimilate causes no second failure here.
                if (transaction.GetStatus()
                     == TransactionStatus.Started)
                {
                    transaction.RollBack();
                }
                DXMessageBox.Show(ex.Message, "提示", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #region 3. 新增事件
        /// <summary>
        /// Opens the range dialog with the full row list for its overlap check. On OK, a new row is
        /// appended with the chosen range, width "全部" and height 200; a dialog closed any other way
        /// adds nothing.
        /// </summary>
        [Command]
        public void AddItem(object param)
        {
            //实例化view和viewModel
            LintelHoleWidthForm lintelHoleWidthForm = new LintelHoleWidthForm();
            LintelHoleWidthViewModel lintelHoleWidthViewModel = new LintelHoleWidthViewModel(LintelItems);
            lintelHoleWidthForm.DataContext = lintelHoleWidthViewModel;
            var result = lintelHoleWidthForm.ShowDialog();
            if (result.Value)
            {
                LintelTypeItem currItem = new LintelTypeItem
                {
                    MinHoleWidth = lintelHoleWidthViewModel.MinHoleWidth,
                    MaxHoleWidth = lintelHoleWidthViewModel.MaxHoleWidth,
                    LintelWidth = "全部",
                    LintelHeight = 200
                };
                LintelItems.Add(currItem);
            }

        }

        //修改事件
        [Command]
        public void ModifyHoleWidth(object param)
        {
            // Only the first selected row is edited, and with no selection the command does
            // nothing. Passing that row to the dialog excludes it from the overlap check, so its
            // own old range cannot count as a clash.
            if (CurSelectedItem.Count > 0)
            {
                //实例化view和viewModel
                LintelHoleWidthForm lintelHoleWidthForm = new LintelHoleWidthForm();
                LintelHoleWidthViewModel lintelHoleWidthViewModel = new LintelHoleWidthViewModel(LintelItems, CurSelectedItem[0]);
                lintelHoleWidthForm.DataContext = lintelHoleWidthViewModel;
                var result = lintelHoleWidthForm.ShowDialog();
                if (result.Value)
                {
                    //修改CurSelectedItem[0]里面的对象属性不会触发CurSelectedItem的 属性变更 ，
                    //所以手动触发有变化 , 更新界面
                    CurSelectedItem[0].MinHoleWidth = lintelHoleWidthViewModel.MinHoleWidth;
                    CurSelectedItem[0].MaxHoleWidth = lintelHoleWidthViewModel.MaxHoleWidth;
                    // The displayed range text is rebuilt from the new bounds, e.g. 800 and 2400
                    // give "800～2400".
                    CurSelectedItem[0].HoleWidth = CurSelectedItem[0].MinHoleWidth + "～" + CurSelectedItem[0].MaxHoleWidth;
                }
            }
        }
        #endregion
        #region 4. 删除事件
        /// <summary>
        /// Removes every selected row from LintelItems, walking from the last index down so the
        /// remaining indices stay valid if the selection shrinks as rows vanish.
        /// </summary>
        [Command]
        public void DeleteItem(object param)
        {
            if (CurSelectedItem.Count > 0)
            {
                for (int i = CurSelectedItem.Count - 1; i > -1; i--)
                {
                    LintelItems.Remove(CurSelectedItem[i]);
                } 
            }
        }
        #endregion
        #region 5. 询问是否有选中
        /// <summary>
        /// True when at least one row is selected.
        /// </summary>
        public bool HasItemSelected()
        {
            if (CurSelectedItem.Count > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Blocks both arrangement buttons with a warning when no width ranges are configured; the
        /// base class then keeps the form open.
        /// </summary>
        public override bool IsStartLayout()
        {
            if (LintelItems.Count == 0)
            {
                DXMessageBox.Show("洞口配置为空, 请先进行洞口配置!", "提示", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            return true;
        }
    }
}
