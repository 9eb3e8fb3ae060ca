/*
 * Backs the dialog for placing ring beams on masonry walls. It loads the saved ring beam settings
 * singleton into editable rows, position flags and offsets, and lets the user add, delete and edit
 * rows. When modeling runs, it copies everything back into that singleton and runs the creator on
 * the selected walls. The singleton is shared state: it is read when the rows load and written at
 * modeling time. InitRingBeamData must therefore run before binding, and ArrangementModeling
 * writes the settings before creation starts. The creator runs inside one transaction group.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.CivilModel.AutoCreation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    /// <summary>
    /// 砌体墙圈梁布置模型
    /// </summary>
    public class RingBeamViewModel : IntelligentArrangementByWallBaseViewModel
    {
        #region 字段列表
        private ObservableCollection<RingBeamViewModelItem> ringBeamItems;
        /// <summary>
        /// Holds every currently selected row, not a single item, so one delete can remove several
        /// rows at once.
        /// </summary>
        private ObservableCollection<RingBeamViewModelItem> curSelectedItem;
        /// <summary>
        /// Width choices for the dropdown, seeded with "Auto" only and grown by EditorWide.
        /// </summary>
        private ObservableCollection<string> wideList;

        /// <summary>
        /// Flags choosing which placement positions are used: wall top, the middle position
        /// measured upward, and the middle position measured downward. They are loaded from and
        /// saved back to the settings singleton.
        /// </summary>
        private bool isSlectWallTop;
        private bool isSlectWallMiddle;
        private bool isSlectWallMiddleMultiple;

        /// <summary>
        /// Offsets paired with the three flags above, in the same order; the property comments say
        /// what each is measured from.
        /// </summary>
        private double wallTopHeigh;
        private double wallMiddleHeigh;
        private double wallMiddleHeighMultiple;


        #endregion

        #region 属性列表
        /// <summary>
        /// 编辑框
        /// </summary>
        public string EditorWide { get => GetProperty(() => EditorWide); set
            {
                // Ordinal comparison, so "auto" and "Auto" count as different widths and both can
                // end up in the list.
                if (string.Equals(EditorWide, value, StringComparison.Ordinal) )
                {
                    return;
                }
                SetProperty(() => EditorWide, value);
                // A width typed into the editor becomes a dropdown option, and Contains keeps it
                // from being added twice: typing "240" twice leaves one "240" entry. This needs
                // WideList to be non-null, which InitRingBeamData ensures after construction.
                if (!WideList.Contains(value))
                    WideList.Add(value);

                // Raised even when the value was already in the list, so bindings on WideList are
                // notified on every width change.
                RaisePropertyChanged("WideList");
            }
        }

        /// <summary>
        /// 列表数据
        /// </summary>
        public ObservableCollection<RingBeamViewModelItem> RingBeamItems
        {
            get => ringBeamItems;
            set
            {
                // Reference comparison: assigning a new collection always notifies, even when its
                // contents match the old one.
                if (ringBeamItems == value)
                {
                    return;
                }
                ringBeamItems = value;
                RaisePropertyChanged("RingBeamItems");
            }
        }

        /// <summary>
        /// 当前选中数据项
        /// </summary>
        public ObservableCollection<RingBeamViewModelItem> CurSelectedItem
        {
            get => curSelectedItem;
            set
            {
                if (curSelectedItem == value)
                {
                    return;
                }
                curSelectedItem = value;
                RaisePropertyChanged("CurSelectedItem");
            }
        }

        /// <summary>
        /// 宽度下拉列表
        /// </summary>
        public ObservableCollection<string> WideList
        {
            get => wideList;
            set
            {
                if (wideList == value)
                {
                    return;
                }
                wideList = value;
                RaisePropertyChanged("WideList");
            }
        }
        /// <summary>
        /// 是否选中墙顶
        /// </summary>
        public bool IsSelectWallTop
        {
            get => isSlectWallTop;
            set
            {
                if (isSlectWallTop == value)
                {
                    return;
                }
                isSlectWallTop = value;
                RaisePropertyChanged("IsSelectWallTop");
            }
        }
        /// <summary>
        /// 是否选中墙中部的上面
        /// </summary>
        public bool IsSelectWallMiddle
        {
            get => isSlectWallMiddle;
            set
            {
                if (isSlectWallMiddle == value)
                {
                    return;
                }
                isSlectWallMiddle = value;
                RaisePropertyChanged("IsSelectWallMiddle");
            }
        }
        /// <summary>
        /// 是否选中墙中部的下面
        /// </summary>
        public bool IsSelectWallMiddleMultiple
        {
            get => isSlectWallMiddleMultiple;
            set
            {
                if (isSlectWallMiddleMultiple == value)
                {
                    return;
                }
                isSlectWallMiddleMultiple = value;
                RaisePropertyChanged("IsSelectWallMiddleMultiple");
            }
        }

        /// <summary>
        /// 圈梁距离墙顶高度
        /// </summary>
        public double WallTopHeigh
        {
            get => wallTopHeigh;
            set
            {
                if (wallTopHeigh == value)
                {
                    return;
                }
                wallTopHeigh = value;
                RaisePropertyChanged("WallTopHeigh");
            }
        }
        /// <summary>
        /// 圈梁距离墙中部的距离，如果有梁，则是距离梁的上表面，如没有则是距离板下表面
        /// </summary>
        public double WallMiddleHeigh
        {
            get => wallMiddleHeigh;
            set
            {
                if (wallMiddleHeigh == value)
                {
                    return;
                }
                wallMiddleHeigh = value;
                RaisePropertyChanged("WallMiddleHeigh");
            }
        }
        /// <summary>
        /// 圈梁距离墙中部的距离，如果有梁，则是距离梁的下表面，如没有则是距离板上表面
        /// </summary>
        public double WallMiddleHeighMultiple
        {
            get => wallMiddleHeighMultiple;
            set
            {
                if (wallMiddleHeighMultiple == value)
                {
                    return;
                }
                wallMiddleHeighMultiple = value;
                RaisePropertyChanged("WallMiddleHeighMultiple");
            }
        }


        #endregion

        #region 构造函数
        public RingBeamViewModel(Document document, UIApplication uiApplication)
             : base(document, uiApplication)
        {
            this.TitleName = "砌体墙圈梁布置";
            // Loads rows and settings here so every collection is non-null before the view binds.
            // EditorWide and DeleteItem dereference WideList and CurSelectedItem without checks.
            InitRingBeamData();

        }

        #endregion

        #region 方法集合
        /// <summary>
        /// 加载数据
        /// </summary>
        public void InitRingBeamData()
        {

            // A new collection replaces any previous rows, so calling this again discards unsaved
            // edits and reloads from the settings singleton.
            RingBeamItems = new ObservableCollection<RingBeamViewModelItem>();
            RingBeamSettingData ringBeamSettingData = RingBeamSettingData.Instance();

            foreach (RingBeamTypeItem item in ringBeamSettingData.RingBeamTypeItems)
            {
                // Each row is given the shared RingBeamItems collection as BaseViewModelItems, so
                // rows made here and in AddItem all refer to the same list.
                RingBeamViewModelItem newItem = new RingBeamViewModelItem
                {
                    BaseViewModelItems = RingBeamItems,
                    RingBeamHeigh = item.RingBeamHeigh,
                    RingBeamWide = item.RingBeamWide,
                    WallThickness = item.WallThickness,
                };
                RingBeamItems.Add(newItem);
            }


            CurSelectedItem = new ObservableCollection<RingBeamViewModelItem>();

            // Width options start with only "Auto"; the widths of loaded rows are not added here.
            WideList = new ObservableCollection<string>() { "Auto" };

            WallTopHeigh = ringBeamSettingData.WallTopHeigh;
            WallMiddleHeigh = ringBeamSettingData.WallMiddleHeigh;
            WallMiddleHeighMultiple = ringBeamSettingData.WallMiddleHeighMultiple;

            IsSelectWallTop = ringBeamSettingData.IsSelectWallTop;
            IsSelectWallMiddle = ringBeamSettingData.IsSelectWallMiddle;
            IsSelectWallMiddleMultiple = ringBeamSettingData.IsSelectWallMiddleMultiple;


        }

        /// <summary>
        /// 点击生成前，参数的判定，如果成功，返回true，反之则相反
        /// </summary>
        public override bool IsStartLayout()
        {
            // Stops at the first row with a wall thickness error, shows one warning and returns
            // false. An empty list passes.
            foreach (RingBeamViewModelItem item in RingBeamItems)
            {
                if (!string.IsNullOrEmpty(item.WallThicknessError))
                {
                    DevExpress.Xpf.Core.DXMessageBox.Show("请填入正确的信息", "信息", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    return false;
                }
            }
            return true;
        }



        /// <summary>
        /// 建模
        /// </summary>
        public override void ArrangementModeling()
        {

            // Writes the current rows, flags and offsets into the settings singleton before
            // RingBeamCreator is handed it, so the creator receives the edited values rather than
            // the loaded ones.
            RingBeamSettingData ringBeamSettingData = RingBeamSettingData.Instance();

            List<RingBeamTypeItem> ringBeamTypeItems = new List<RingBeamTypeItem>();

            // Rows are copied into new RingBeamTypeItem objects and the whole list is replaced, so
            // rows deleted in the dialog also drop out of the settings.
            foreach (RingBeamViewModelItem item in RingBeamItems)
            {
                RingBeamTypeItem ringBeamItem = new RingBeamTypeItem
                {
                    WallThickness = item.WallThickness,
                    RingBeamWide = item.RingBeamWide,
                    RingBeamHeigh = item.RingBeamHeigh
                };
                ringBeamTypeItems.Add(ringBeamItem);
            }
            ringBeamSettingData.RingBeamTypeItems = ringBeamTypeItems;

            ringBeamSettingData.IsSelectWallTop = IsSelectWallTop;
            ringBeamSettingData.IsSelectWallMiddle = IsSelectWallMiddle;
            ringBeamSettingData.IsSelectWallMiddleMultiple = IsSelectWallMiddleMultiple;

            ringBeamSettingData.WallTopHeigh = WallTopHeigh;
            ringBeamSettingData.WallMiddleHeigh = WallMiddleHeigh;
            ringBeamSettingData.WallMiddleHeighMultiple = WallMiddleHeighMultiple;


            // The group gathers the transactions made during creation, and Assimilate merges them
            // into a single undo step named by TitleName.
            TransactionGroup group = new TransactionGroup(doc);
            try
            {
                group.Start(TitleName);

                new RingBeamCreator(uiApp,ringBeamSettingData, Walls).process();

                // Settings are written to file only after creation finishes without an exception.
                ringBeamSettingData.SaveParamToFile();
                group.Assimilate();
            }
            catch (Exception)
            {
                // Any exception is swallowed here. The group is rolled back if it is still started
                // and nothing is saved to file, but the singleton already holds the edited values
                // in memory.
                if (group.GetStatus() == TransactionStatus.Started)
                {
                    group.RollBack();
                }
            }
        }

        /// <summary>
        /// 新增项
        /// </summary>
        [Command]
        public void AddItem(object param)
        {
            // New rows default to a height of 200, an "Auto" width and a wall thickness of 200.
            RingBeamViewModelItem newItem = new RingBeamViewModelItem
            {
                BaseViewModelItems = this.RingBeamItems,
                RingBeamHeigh = 200,
                RingBeamWide = "Auto",
                WallThickness = 200,
            };
            RingBeamItems.Add(newItem);
        }

        /// <summary>
        /// 删除一项
        /// </summary>
        [Command]
        public void DeleteItem(object param)
        {
            if (CurSelectedItem.Count > 0)
            {

                // Walks backwards so the remaining indices stay valid if CurSelectedItem shrinks
                // as its rows leave RingBeamItems. An empty selection does nothing.
                for (int index = CurSelectedItem.Count - 1; index > -1; index--)
                {
                    RingBeamItems.Remove(CurSelectedItem[index]);
                }

            }
        }
        /// <summary>
        /// 选中其中一项的回调函数
        /// </summary>
        [Command]
        public void SelectionChanged(object param)
        {
            // Any selection change refreshes the wall thickness state of every row, not just the
            // selected ones.
            foreach (RingBeamViewModelItem item in RingBeamItems)
            {
                item.ReflushWallThickness();
            }
        }

        #endregion
    }

}
