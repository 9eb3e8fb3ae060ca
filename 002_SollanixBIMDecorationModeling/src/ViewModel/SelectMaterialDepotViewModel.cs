/*
 * Lets the user pick one or more material depots from a list and confirm the choice in a dialog.
 * The constructor copies the given depots into MaterialItemList and listens to CurrSelectedItems,
 * so each change to the multi-selection re-evaluates CanConfirm, which allows confirming only
 * while at least one depot is selected. AddItem opens the depot entry form and then reloads the
 * list from the depot document, and the OK and Cancel commands close the window by setting its
 * DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using Autodesk.Revit.DB.Architecture;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.BIM.Decoration.Modeling.View;
using Sollanix.QUAMEVIK.ToolKit.MVVM;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    /// <summary>
    /// 选择材料库种类的ViewModel页
    /// </summary>
    public class SelectMaterialDepotViewModel : DevBaseViewModel
    {
        private ObservableCollection<MaterialDepot> currSelectedItems;
        private ObservableCollection<MaterialDepot> materialList;
        private MaterialDepot currMaterialItem;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="items">初始化时需要传入的材料库列表</param>
        public SelectMaterialDepotViewModel(List<MaterialDepot> items)
        {
            this.MaterialItemList = new ObservableCollection<MaterialDepot>();
            this.currSelectedItems = new ObservableCollection<MaterialDepot>();
            // Subscribing once is enough because CurrSelectedItems has no setter, so the instance
            // bound to the view never changes.
            CurrSelectedItems.CollectionChanged += OnSelctedItemsChanged;
            AddMaterialItemList(items);
        }
        /// <summary>
        /// 材料列表
        /// </summary>
        public ObservableCollection<MaterialDepot> MaterialItemList
        {
            get => materialList;

            private set
            {
                if (materialList == value)
                {
                    return;
                }

                materialList = value;
                RaisePropertyChanged(nameof(MaterialItemList));
            }
        }
        /// <summary>
        /// 当前选中的材料库
        /// </summary>
        public MaterialDepot CurrMaterialItem
        {
            get => currMaterialItem;
            set
            {
                if (currMaterialItem == value)
                {
                    return;
                }

                currMaterialItem = value;
                RaisePropertyChanged(nameof(CurrMaterialItem));
            }
        }
        /// <summary>
        /// 当前选中的多个材料库
        /// </summary>
        public ObservableCollection<MaterialDepot> CurrSelectedItems
        {
            get { return currSelectedItems; }
        }
        /// <summary>
        /// 确认按钮是否可用
        /// </summary>
        public bool CanConfirm
        {
            get
            {
                // Has no backing field; its binding is refreshed by OnSelctedItemsChanged whenever
                // the selection collection changes.
                return CurrSelectedItems.Count > 0;
            }
        }
        /// <summary>
        /// 为材料列表赋值
        /// </summary>
        /// <param name="items">给单个材料列表赋值</param>
        public void AddMaterialItemList(List<MaterialDepot> items)
        {
            // Refills the existing collection instead of replacing it, so views bound to
            // MaterialItemList update in place; the private setter is used only by the
            // constructor.
            MaterialItemList.Clear();
            foreach (var item in items)
                MaterialItemList.Add(item);
        }
        /// <summary>
        /// 跳转到材料信息录入界面
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void AddItem(Object param)
        {
            var materialDepotForm = new MaterialDepotForm();
            var viewModel = new MaterialDepotViewModel();

            materialDepotForm.DataContext = viewModel;
            // ShowDialog blocks until the entry form closes. The list is then reloaded from the
            // depot document whatever the form's result, so depots saved there appear here.
            materialDepotForm.ShowDialog();
            var depotMaterials = DepotDocumentManager.DepotDocument.MaterialDepotList;
            AddMaterialItemList(depotMaterials);
        }
        /// <summary>
        /// 取消按钮的响应函数
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void CancelButtonClick(object param)
        {
            var window = param as Window;
            if (window == null)
            {
                return;
            }

            // Setting DialogResult closes a window shown with ShowDialog and reports a cancel to
            // its caller.
            window.DialogResult = false;
        }
        /// <summary>
        /// 确认按钮的响应函数
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void OkButtonClick(object param)
        {
            var window = param as Window;
            if (window == null)
            {
                return;
            }
            window.DialogResult = true;
        }
        /// <summary>
        /// 监听选中列表是否变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void OnSelctedItemsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // CanConfirm is the only property derived from the selection, so it is the only one
            // notified.
            RaisePropertyChanged(nameof(CanConfirm));
        }
    }
}
