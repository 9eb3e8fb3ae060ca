/*
 * Backs the material depot editing window. It loads the depot's stored materials, lets the user
 * add, copy, delete and re-assign Revit materials, and writes the result back only when OK is
 * pressed. The constructor gathers the project's Revit materials once and fills MaterialItems with
 * deep copies of the stored entries, keeping a map from each copy to its original, so edits in the
 * grid touch only copies. Deletions are only recorded; OkButton removes the originals, pushes each
 * copy back through CopyMaterialToDocument and saves. SetMaterialQuality opens the selection
 * dialog driven by MaterialSelectViewModel and copies the chosen material's name and id onto the
 * selected entry.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.BIM.Decoration.Modeling.View;
using Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using System.Collections.ObjectModel;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    /// <summary>
    /// 材料库
    /// </summary>
    public class MaterialDepotViewModel : DevBaseViewModel
    {
        private IList<Element> materials;  //revit中的材料集合
        /// <summary>
        /// Keys are the copies shown in MaterialItems and values are the matching originals in the
        /// depot list. Entries added or copied in this window have no key here, which is how
        /// CopyMaterialToDocument tells new items from existing ones.
        /// </summary>
        private Dictionary<MaterialDepot, MaterialDepot> materialDictionary; //材料字典
        /// <summary>
        /// Holds UI copies, not originals. OkButton resolves them through materialDictionary, so an
        /// item added and then deleted in the same session finds no original and leaves the depot
        /// list unchanged.
        /// </summary>
        private List<MaterialDepot> delMaterialDepots;  //删除的材料集合

        /// <summary>
        /// 材料库信息
        /// </summary>
        private ObservableCollection<MaterialDepot> _materialItems;

        /// <summary>
        /// 当前选中的材料
        /// </summary>
        private MaterialDepot _selectMaterial;
        public MaterialDepotViewModel()
        {
            MaterialItems = new ObservableCollection<MaterialDepot>();
            materialDictionary = new Dictionary<MaterialDepot, MaterialDepot>();
            delMaterialDepots = new List<MaterialDepot>();
            //获取revit中的材料集合
            FilteredElementCollector collection = new FilteredElementCollector(DepotDocumentManager.RvtDocument);
            // Only elements of the material category are collected. The list is reused for id
            // matching, for defaults on new entries and for the selection dialog.
            collection.OfCategory(BuiltInCategory.OST_Materials);
            this.materials = collection.ToElements();

            // Runs after the collector so that each stored entry can be reconciled with the
            // project's current materials before it is copied.
            ReflushMaterialDepot(DepotDocumentManager.DepotDocument.MaterialDepotList);
            
        }
        /// <summary>
        /// 材料库信息
        /// </summary>
        public ObservableCollection<MaterialDepot> MaterialItems
        {
            get { return _materialItems; }
            set
            {
                if (_materialItems == value)
                {
                    return;
                }
                _materialItems = value;
                RaisePropertyChanged("MaterialItems");
            }
        }

        /// <summary>
        /// 当前选中的材料
        /// </summary>
        public MaterialDepot SelectMaterial
        {
            get { return _selectMaterial; }
            set
            {
                if (_selectMaterial == value)
                {
                    return;
                }
                _selectMaterial = value;
                RaisePropertyChanged("SelectMaterial");

            }
        }

        /// <summary>
        /// 刷新材料库
        /// </summary>
        /// <param name="materialDepots">材料库列表</param>
        private void ReflushMaterialDepot(List<MaterialDepot> materialDepots)
        {
            //获取Revit材料中第一个对象
            Material firstMaterial = this.materials.FirstOrDefault() as Material;
            //循环材料库中材料
            foreach (MaterialDepot material in materialDepots)
            {
                bool isSetMaterialSuccess = false;
                //循环Revit中的材料
                foreach (Element element in materials)
                {
                    // An element that is not a Material yields null and never matches. On a match
                    // the stored name is refreshed from Revit, so a renamed material shows its
                    // current name.
                    if (material.MaterialQualityId == ((element as Autodesk.Revit.DB.Material)?.Id.IntegerValue))
                    {
                        material.MaterialQualityName = element.Name;
                        isSetMaterialSuccess = true;
                    }
                }

                //如果没有对材料质量成功赋值则进行默认赋值
                if (isSetMaterialSuccess == false && firstMaterial != null)
                {
                    // A stored id that matches no project material, for example one whose material
                    // was removed, is reset to the first collected material. These writes go to
                    // the original depot entry, not to a copy, so they stay in the depot list even
                    // if the window is cancelled. With no materials at all, the entry keeps its
                    // stored values.
                    material.MaterialQualityId = firstMaterial.Id.IntegerValue;
                    material.MaterialQualityName = firstMaterial.Name;
                }

                //复制材料库
                var copyMaterialDepot = ObjectCopier
                    .DeepCopyWithDataContractSerializer(material, typeof(string), typeof(int), typeof(double));

                //为字典添加映射
                materialDictionary.Add(copyMaterialDepot, material);
                //添加材料库信息
                MaterialItems.Add(copyMaterialDepot);
            }
            //如果材料库不为空,默认选中第一个材料
            if (this.MaterialItems.Count > 0)
            {
                // Selecting the first entry gives the detail controls something to show on open.
                // An empty depot leaves SelectMaterial null, which the edit commands check for.
                SelectMaterial = MaterialItems.FirstOrDefault();
            }
        }

        /// <summary>
        /// 添加材料
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void AddItem(object param)
        {
            // New entries default to a thickness of 1 and to the first collected Revit material.
            // They get no dictionary key, so OkButton adds them to the depot list as new items.
            if (materials[0] is Material material)
            {
                var materialDepot = new MaterialDepot()
                {
                    Thickness = 1,
                    MaterialQualityId = material.Id.IntegerValue,
                    MaterialQualityName = material.Name
                };

                MaterialItems.Add(materialDepot);
                // The new row becomes the selection so that it can be edited straight away.
                SelectMaterial = materialDepot;
            }
        }
        /// <summary>
        /// 删除材料
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void DeleteItem(object param)
        {
            if (SelectMaterial == null)
            {
                return;
            }
            //判断当前材料是否已经被工艺库应用，如果已经应用直接退出
            foreach (TechnologyDepot depot in DepotDocumentManager.DepotDocument.TechnologyDepotList)
            {
                foreach (TechnologyItem item in depot.TechnologyList)
                {
                    // Usage is checked by material number across every item of every technology
                    // entry in the depot document. The check uses the selection's current,
                    // possibly edited, number, and a single match blocks the deletion.
                    if (item.MaterialDepot.MeterialNum.Equals(this.SelectMaterial.MeterialNum))
                    {
                        DXMessageBox.Show(param as Window, "该材料已经关联工艺不能删除！！！", "提示",
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }

            }


            var result = DXMessageBox.Show(param as Window, "删除该材料?", "询问",
                MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                // The copy is only recorded and hidden here; its original leaves the depot list in
                // OkButton, so cancelling the window undoes the deletion.
                delMaterialDepots.Add(SelectMaterial);
                MaterialItems.Remove(SelectMaterial);
            }

        }

        /// <summary>
        /// 复制材料
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void CopyItem(object param)
        {
            if (SelectMaterial == null)
            {
                return;
            }
            // The copy takes the selection's fields with "_1" appended to name and number, so
            // "M01" becomes "M01_1". It has no dictionary key, so it is saved as a new entry.
            var materialDepot = new MaterialDepot()
            {
                MaterialName = SelectMaterial.MaterialName + "_1",
                MaterialQualityId = SelectMaterial.MaterialQualityId,
                MaterialQualityName = SelectMaterial.MaterialQualityName,
                MeterialNum = SelectMaterial.MeterialNum + "_1",
                Thickness = SelectMaterial.Thickness
            };
            // An empty source name or number stays empty rather than becoming "_1", so OkButton
            // skips the copy until those fields are filled in.
            if (string.IsNullOrEmpty(SelectMaterial.MaterialName))
            {
                materialDepot.MaterialName = string.Empty;
            }
            if (string.IsNullOrEmpty(SelectMaterial.MeterialNum))
            {
                materialDepot.MeterialNum = string.Empty;
            }

            MaterialItems.Add(materialDepot);
            SelectMaterial = materialDepot;
        }

        /// <summary>
        /// 设置材料质量
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void SetMaterialQuality(object param)
        {
            if (SelectMaterial == null)
            {
                return;
            }
            MaterialSelectForm materialSelectForm = new MaterialSelectForm();

            // The dialog receives the project materials and the current quality name, which it
            // uses to preselect the matching material.
            MaterialSelectViewModel materialDepotViewModel = new MaterialSelectViewModel(this.materials, SelectMaterial.MaterialQualityName);
            if (param is Window window)
            {
                materialSelectForm.ShowInTaskbar = false;
                materialSelectForm.Owner = window;
            }
            materialSelectForm.DataContext = materialDepotViewModel;
            var result = materialSelectForm.ShowDialog();
            // ShowDialog returns true only when the dialog's OK command set DialogResult;
            // cancelling or closing leaves the entry unchanged. Name and id are written to the UI
            // copy and reach the depot only through OkButton.
            if (result.HasValue && result.Value)
            {
                SelectMaterial.MaterialQualityName = materialDepotViewModel.SelectedMaterialItem.Material.Name;
                SelectMaterial.MaterialQualityId
                    = materialDepotViewModel.SelectedMaterialItem.Material.Id.IntegerValue;
            }
        }


        /// <summary>
        /// 选中材料改变事件
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void SelectionChanged(object param)
        {
            // Both lists are built in a first pass so that every item is validated against the
            // same full snapshot, its own values included.
            List<string> materialNames = new List<string>();
            List<string> materialNflums = new List<string>();
            foreach (MaterialDepot item in MaterialItems)
            {
                materialNames.Add(item.MaterialName);
                materialNflums.Add(item.MeterialNum);
            }

            foreach (MaterialDepot item in MaterialItems)
            {
                item.ReflushValidate(materialNames, materialNflums);
            }
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void OkButton(object param)
        {

            // Nothing happens unless the command parameter is the owning window, which is needed
            // for the message boxes and for closing.
            if (param is Window window)
            {
                foreach (var metarialItem in MaterialItems)
                {
                    // Any item with a name or number error, as set by ReflushValidate, blocks the
                    // whole save.
                    if (!string.IsNullOrEmpty(metarialItem.MaterialNameError) || !string.IsNullOrEmpty(metarialItem.MeterialNumError))
                    {
                        DXMessageBox.Show(window, "材料库信息有误，请修改后再确认", "提示", MessageBoxButton.OK);
                        return;
                    }
                }

                bool isShow = false;
                //删除掉删除操作的材料
                foreach (var delMaterialDepot in delMaterialDepots)
                {
                    // Removals run before the copy-back, so deleted entries are gone before
                    // existing originals are updated and new ones appended.
                    MaterialDepot destMeterialDepot = null;
                    materialDictionary.TryGetValue(delMaterialDepot, out destMeterialDepot);
                    if (destMeterialDepot != null)
                    {
                        DepotDocumentManager.DepotDocument.MaterialDepotList.Remove(destMeterialDepot);
                    }
                }

                foreach (var materialItem in MaterialItems)
                {
                    // Items lacking a name or a number are skipped. isShow makes the warning
                    // appear once, however many items are skipped.
                    if (!string.IsNullOrEmpty(materialItem.MaterialName) && !string.IsNullOrEmpty(materialItem.MeterialNum))
                    {
                        //复制到材料库
                        CopyMaterialToDocument(materialItem);
                    }

                    else
                    {
                        if (!isShow)
                        {
                            DXMessageBox.Show(window, "材料编号为空或材料名称为空的数据将不会保存到材料库", "提示", MessageBoxButton.OK);
                            isShow = true;
                        }
                       
                    }
                }

                // A failed save only shows a message. The window still closes, and the in-memory
                // depot list keeps the changes already applied.
                if (!DepotDocumentManager.Save(""))
                {
                    DXMessageBox.Show(window, "保存失败，请先保存Revit工程", "提示", MessageBoxButton.OK);

                }
                window.Close();
            }


        }
        /// <summary>
        /// 将界面上的材料复制到材料库中或者更新到已打开的文档中
        /// </summary>
        /// <param name="materialItem"></param>
        public void CopyMaterialToDocument(MaterialDepot materialItem)
        {
            MaterialDepot destItem = null;
            materialDictionary.TryGetValue(materialItem, out destItem);
            // No key means the item was added or copied in this window, so a deep copy is appended
            // and the depot list never shares an object with the grid. A known item instead has
            // its same-named properties copied onto its original in place.
            if (destItem == null)
            {
                var destMaterialItem = ObjectCopier.
                  DeepCopyWithDataContractSerializer(materialItem, typeof(string), typeof(int), typeof(double)); 
                DepotDocumentManager.DepotDocument.MaterialDepotList.Add(destMaterialItem);
            }
            if (destItem != null)
            {
                ObjectCopier.CopySameNameProperties(materialItem, destItem);
            }
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void CancelButton(object param)
        {
            // Closing without OkButton discards the copies and the recorded deletions. Only the
            // quality reconciliation done at load has touched the originals.
            if (param is Window window)
            {
                window.Close();
            }
        }

    }
}
