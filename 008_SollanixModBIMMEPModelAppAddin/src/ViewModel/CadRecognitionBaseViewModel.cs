/*
 * Base dialog model for CAD recognition screens. It holds the Revit document and UI application,
 * the Items rows shown in a grid, the SelectItems subset, and flags that enable buttons. The
 * rename and offset helpers act only on the selected rows. CreateElement checks every row's error
 * strings, then calls the virtual CreateModeling and closes the window only when that call returns
 * true. Subclasses set up Items and override CreateModeling to do the real work.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Core;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class CadRecognitionBaseViewModel : DevBaseViewModel
    {
        /// <summary>
        /// revit ui 外部程序
        /// </summary>
        protected UIApplication uiApp;
        /// <summary>
        /// revit 文档
        /// </summary>
        protected Document doc;
        #region Property
        /// <summary>
        /// 布局配置ID生成器
        /// </summary>
        private IDGenerator idGenerator;
        /// <summary>
        /// Subclasses pass this generator to each row they create.
        /// </summary>
        public IDGenerator IdGenerator
        {
            get { return idGenerator; }
            set
            {
                if (this.idGenerator == value)
                {
                    return;
                }
                idGenerator = value;
                this.RaisePropertyChanged(nameof(IdGenerator));
            }
        }

        /// <summary>
        /// 标题名称
        /// </summary>
        private string titleName;
        public string TitleName
        {
            get => titleName;
            set
            {
                if (string.Equals(titleName, value, StringComparison.Ordinal))
                    return;
                titleName = value;
                RaisePropertyChanged(nameof(TitleName));
            }
        }

        private List<string> settingList;
        public List<string> SettingList
        {
            get { return settingList; }
            set
            {
                if (this.settingList == value)
                {
                    return;
                }
                settingList = value;
                this.RaisePropertyChanged(nameof(SettingList));
            }
        }

        /// <summary>
        /// 系统类型列表
        /// </summary>
        private ObservableCollection<RecognitionBaseViewModelItem> items;
        public ObservableCollection<RecognitionBaseViewModelItem> Items
        {
            get => items;
            set
            {
                if (items == value)
                    return;
                items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        /// <summary>
        /// 选择项集
        /// </summary>
        private ObservableCollection<RecognitionBaseViewModelItem> selectItems;
        public ObservableCollection<RecognitionBaseViewModelItem> SelectItems
        {
            get => selectItems;
            set
            {
                if (selectItems == value)
                    return;
                selectItems = value;
                RaisePropertyChanged(nameof(SelectItems));
            }
        }

        private bool batchChangesEnble;
        public bool BatchChangesEnble
        {
            get => this.batchChangesEnble;
            set
            {
                if (batchChangesEnble == value)
                    return;

                batchChangesEnble = value;
                RaisePropertyChanged(nameof(BatchChangesEnble));
            }
        }

        private bool recognitionEnble;
        public bool RecognitionEnble
        {
            get => this.recognitionEnble;
            set
            {
                if (recognitionEnble == value)
                    return;

                recognitionEnble = value;
                RaisePropertyChanged(nameof(RecognitionEnble));
            }
        }
        #endregion

        /// <summary>
        /// Every collection is created here, so subclasses can call Clear and Add without null
        /// checks.
        /// </summary>
        public CadRecognitionBaseViewModel(Document document, UIApplication uiApplication)
        {
            this.uiApp = uiApplication;
            this.doc = document;
            this.SettingList = new List<string>();
            this.Items = new ObservableCollection<RecognitionBaseViewModelItem>();
            this.SelectItems = new ObservableCollection<RecognitionBaseViewModelItem>();
            this.IdGenerator = new IDGenerator();
            // Batch changes start disabled and are enabled later by SelectionChanged once rows are
            // selected.
            this.BatchChangesEnble = false;
            this.RecognitionEnble = true;
        }
        public void AddPrefix(string prefix)
        {
            if (string.IsNullOrEmpty(prefix))
                return;
            foreach (var item in SelectItems)
            {
                // For example, the prefix "A-" turns the name "Sys1" into "A-Sys1".
                item.Name = item.Name.Insert(0, prefix);
            }
        }

        public void AddPostfix(string postfix)
        {
            if (string.IsNullOrEmpty(postfix))
                return;
            foreach (var item in SelectItems)
            {
                // Inserting at Length appends the text, so the postfix "_b" turns "Sys1" into
                // "Sys1_b".
                item.Name = item.Name.Insert(item.Name.Length, postfix);
            }
        }
        public void Replace(string source, string replace)
        {
            // An empty search string is rejected, because String.Replace throws on an empty
            // oldValue.
            if (string.IsNullOrEmpty(source))
                return;

            foreach (var item in SelectItems)
            {
                if (item.Name.Contains(source))
                {
                    // All occurrences are replaced; a null replace removes them.
                    item.Name = item.Name.Replace(source, replace);
                }
            }
        }

        public void ChangeTopOffset(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            foreach (var item in SelectItems)
            {
                // The same string is parsed once for each row, using the current culture; if it
                // does not parse, every row keeps its value.
                if (double.TryParse(value, out var result))
                {
                    item.TopMigration = result;
                }
            }
        }

        /// <summary>
        /// 批量修改数据点击事件
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command()]
        public void SelectionChanged(object param)
        {
            // This keeps the batch button in step with the grid selection; it relies on
            // SelectItems already being updated when the command fires.
            if (SelectItems.Count > 0)
            {
                this.BatchChangesEnble = true;
            } else
            {
                this.BatchChangesEnble = false;
            }
        }

        /// <summary>
        /// 创建模型按钮点击事件
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command()]
        public void CreateElement(object param)
        {
            // The window is passed as the command parameter; if it is not a Window, nothing is
            // validated or created.
            Window win = param as Window;
            if(win != null)
            {
                bool isError = false;
                foreach(RecognitionBaseViewModelItem itemVm in Items)
                {
                    // All rows are checked, not just the selected ones, and any non-empty error
                    // string on a name, size or offset blocks creation.
                    if(!string.IsNullOrEmpty(itemVm.NameError) || !string.IsNullOrEmpty(itemVm.SizeError) || !string.IsNullOrEmpty(itemVm.TopMigrationError) || !string.IsNullOrEmpty(itemVm.BottomMigrationError))
                    {
                        isError = true;
                        break;
                    }
                }
                if(isError)
                {
                    DXMessageBox.Show("数据存在错误，请检查！", "错误", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // If CreateModeling returns false, the window stays open so the user can adjust
                // the data and try again.
                if (this.CreateModeling())
                {
                    win.Close();
                }
            }
        }

        /// <summary>
        /// The default returns true without creating anything, so a subclass that does not override
        /// this just closes the window.
        /// </summary>
        public virtual bool CreateModeling()
        {
            return true;
        }
    }
}
