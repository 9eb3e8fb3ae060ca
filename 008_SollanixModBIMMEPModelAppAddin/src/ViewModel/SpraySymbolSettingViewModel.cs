/*
 * Edits the sprinkler symbol rules, each a pipe-size range from minimum to maximum paired with a
 * symbol name, kept in the SpraySymbolConfig instance. The constructor copies the stored rules
 * into editable rows and merges their names into the choosable name list. AddItem and DeleteItem
 * change the rows. OkBtnClick rejects bad or overlapping ranges, then replaces the stored list
 * with the rows and saves it.
 */
namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Grid;

    using Sollanix.QUAMEVIK.ToolKit;
    using Sollanix.QUAMEVIK.ToolKit.MVVM;
    using Sollanix.ModBIM.MEPModel.API.ConfigData;

    public class SpraySymbolSettingViewModel : DevBaseViewModel
    {
        /// <summary>
        /// Editable copies of the stored rules; changes reach SpraySymbolConfig only when
        /// OkBtnClick succeeds.
        /// </summary>
        private ObservableCollection<SpraySymbolSettingData> items;

        private List<string> pipeFamilyTypeList;

        /// <summary>
        /// Rows the user has selected; DeleteItem removes these rows and HasItemSelected reports
        /// whether there are any.
        /// </summary>
        private ObservableCollection<SpraySymbolSettingData> selectItems;

        /// <summary>
        /// 初始化参数。
        /// </summary>
        /// <param name="pipeList"></param>
        public SpraySymbolSettingViewModel(List<string> pipeList)
        {
            this.Items = new ObservableCollection<SpraySymbolSettingData>();
            this.SelectItems = new ObservableCollection<SpraySymbolSettingData>();
            foreach (var item in SpraySymbolConfig.Intance().ListSours)
            {
                // The caller's list is modified in place so every stored symbol name is offered,
                // without duplicates; for example, a list of "A" with stored rules "A" and "B"
                // becomes "A", "B".
                if (pipeList.IndexOf(item.StrSymbolName) < 0)
                {
                    pipeList.Add(item.StrSymbolName);
                }
                this.Items.Add(new SpraySymbolSettingData(item.NMinSize, item.NMaxSize, item.StrSymbolName));
            }
            this.PipeFamilyTypeList = pipeList;
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void AddItem(object param)
        {
            // New rows always get the range 25 to 50, so adding one next to an existing row
            // covering that range fails the overlap check on OK until it is edited.
            var item = new SpraySymbolSettingData(25, 50, "喷淋头标注-上");
            this.Items.Add(item);
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void CancelBtnClick(object param)
        {
            var window = param as Window;
            if (window == null)
            {
                return;
            }
            window.DialogResult = false;
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void DeleteItem(object param)
        {
            if (this.SelectItems.Count > 0)
            {
                // Refuses a delete that would leave no rows; for example, with 3 rows and 3
                // selected, 3 - 3 = 0 < 1, so a message is shown and nothing is removed.
                if (this.Items.Count - this.SelectItems.Count < 1)
                {
                    DXMessageBox.Show("请至少保留一条管线设置数据！", "提示");
                    return;
                }
                // Removes the selected rows from the last index to the first.
                for (int i = this.SelectItems.Count - 1; i > -1; i--)
                {
                    this.Items.Remove(this.SelectItems[i]);
                }
            }
        }

        public bool HasItemSelected()
        {
            return this.SelectItems.Count > 0;
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void OkBtnClick(object param)
        {
            var window = param as Window;
            if (window == null)
            {
                return;
            }
            #region 验证输入参数有效性
            // Only the first problem found is reported, and the dialog stays open. A row's maximum
            // must be strictly above its minimum. A row overlaps when its minimum falls inside
            // another row's inclusive range, so rows 25–50 and 50–80 are rejected because 50 lies
            // within 25–50.
            for (int i = 0; i < this.Items.Count; i++)
            {
                var item = this.Items[i];
                if (item.NMaxSize <= item.NMinSize)
                {
                    DXMessageBox.Show("最大值不能小于或等于最小值!\r\n请检查管径范围设置项！", "提示", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                for (int j = 0; j < this.Items.Count; j++)
                {
                    var item2 = this.Items[j];
                    if (i != j && item.NMinSize >= item2.NMinSize && item.NMinSize <= item2.NMaxSize)
                    {
                        DXMessageBox.Show("管径范围有重合！\r\n请检查管径范围设置项", "提示", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
            }
            #endregion
            // The stored list is replaced by a new list of the current rows and saved, and
            // DialogResult is set to true only after that save.
            SpraySymbolConfig.Intance().ListSours.Clear();
            SpraySymbolConfig.Intance().ListSours = Items.ToList();
            SpraySymbolConfig.Intance().SaveData();
            window.DialogResult = true;
        }

        #region 属性字段
        public ObservableCollection<SpraySymbolSettingData> Items
        {
            get
            {
                return this.items;
            }
            set
            {
                if (this.items == value)
                {
                    return;
                }
                this.items = value;
                this.RaisePropertyChanged(() => this.Items);
            }
        }

        public List<string> PipeFamilyTypeList
        {
            get
            {
                return this.pipeFamilyTypeList;
            }
            set
            {
                if (this.pipeFamilyTypeList == value)
                {
                    return;
                }
                this.pipeFamilyTypeList = value;
                this.RaisePropertyChanged(() => this.PipeFamilyTypeList);
            }
        }

        public ObservableCollection<SpraySymbolSettingData> SelectItems
        {
            get
            {
                return this.selectItems;
            }
            set
            {
                if (this.selectItems == value)
                {
                    return;
                }
                this.selectItems = value;
                this.RaisePropertyChanged(() => this.SelectItems);
            }
        }
        #endregion
    }
}
