/*
 * Backs a dialog in which the user loads a saved technology depot, edits its rows of technology
 * items (each tied to a material), picks levels and confirms, after which the overridable Modeling
 * step runs. The main constructor stores the Revit handles and path elements. InitData then fills
 * DepotList with the caller's depots whose type matches the orientation that
 * GetIsVerticalTechnology returns, and fills LevelList and the default base and top levels from
 * the document. The WPF commands edit TechnologyItemList in place, so each one raises the change
 * notices for it and for IsSaveBtnEnabled itself. Save-as wraps the current rows into a new depot,
 * merges it into the caller's list and persists the depot document.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.BIM.Decoration.Modeling.View;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using System.Collections.Generic;
using System.Windows;


namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    /// <summary>
    /// 工艺及材料Depot的数据上下文基类，wpf通过绑定触发dev命令
    /// </summary>
    public class ProcessBaseViewModel : DevBaseViewModel
    {

        /// <summary>
        /// 标高
        /// </summary>
        private Level _baseLevel;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uiApplication">UIApplication对象</param>
        /// <param name="document">Document对象</param>
        /// <param name="technologyDepotList">工艺Depot对象</param>
        /// <param name="createPathElemList">创建路径的线元素列表</param>
        /// <param name="dirPoint">指向的单向向量</param>
        public ProcessBaseViewModel(UIApplication uiApplication, Document document, List<TechnologyDepot> technologyDepotList, List<Element> createPathElemList, XYZ dirPoint)
        {
            // The caller's list is kept as a reference, not copied, so depots that Apply2Document
            // appends to it are visible to the caller after the dialog closes.
            initDepotList = technologyDepotList;

            DepotList = new List<TechnologyDepot>();
            TechnologyItemList = new List<TechnologyItem>();
            uiApp = uiApplication;
            rvtDoc = document;

            LevelList = new List<Level>();

            pathElementList = new List<Element>();
            modelingDirectPoint = dirPoint;

            // A null path list leaves pathElementList empty. Because pathElementList is a new
            // list, later changes to the caller's list do not reach it. InitData runs last because
            // it reads initDepotList and rvtDoc set above. It calls the virtual
            // GetIsVerticalTechnology, which dispatches to a subclass override before that
            // subclass's own constructor body has run.
            if (createPathElemList != null)
            {
                pathElementList.AddRange(createPathElemList);
            }

            //Init
            InitData();
        }

        /// <summary>
        /// 房间建立时候需要的工艺，构造函数
        /// </summary>
        /// <param name="roomElement"></param>
        /// <param name="uiApplication"></param>
        /// <param name="document"></param>
        public ProcessBaseViewModel(Room roomElement, UIApplication uiApplication, Document document)
        {
            // Unlike the other constructor, this one leaves initDepotList and modelingDirectPoint
            // null and does not call InitData, so DepotList and LevelList start empty,
            // VerticalTechnology stays false, and Apply2Document has nothing to merge into.
            DepotList = new List<TechnologyDepot>();

            uiApp = uiApplication;
            rvtDoc = document;

            LevelList = new List<Level>();

            pathElementList = new List<Element>();

            TechnologyItemList = new List<TechnologyItem>();
        }

        /// <summary>
        /// 标高
        /// </summary>
        public Level BaseLevel
        {
            get => _baseLevel;
            set
            {
                if (_baseLevel == value)
                {
                    return;
                }

                _baseLevel = value;
                RaisePropertyChanged(nameof(BaseLevel));
            }
        }
        /// <summary>
        /// 当前选择的工艺库
        /// </summary>
        public TechnologyDepot CurSelectedDepot
        {
            get => _curSelectedDepot;
            set
            {
                if (_curSelectedDepot == value)
                {
                    return;
                }

                _curSelectedDepot = value;
                RaisePropertyChanged(nameof(CurSelectedDepot));
            }
        }
        /// <summary>
        /// Wpf的combobox绑定数据
        /// </summary>
        public List<TechnologyDepot> DepotList
        {
            get => _depotList;
            set
            {
                if (_depotList == value)
                {
                    return;
                }

                _depotList = value;
                RaisePropertyChanged(nameof(DepotList));
            }
        }

        /// <summary>
        /// 保存按钮是否可用
        /// </summary>
        public bool IsSaveBtnEnabled => TechnologyItemList.Count > 0;

        /// <summary>
        /// 标高列表
        /// </summary>
        public List<Level> LevelList
        {
            get => _levelList;
            set
            {
                if (_levelList == value)
                {
                    return;
                }

                _levelList = value;
                RaisePropertyChanged(nameof(LevelList));
            }
        }

        /// <summary>
        /// 工艺库
        /// </summary>
        public TechnologyDepot TechnologyDepot
        {
            get => _technologyDepot;
            set
            {
                if (_technologyDepot == value)
                {
                    return;
                }

                _technologyDepot = value;
                RaisePropertyChanged(nameof(TechnologyDepot));
            }
        }

        /// <summary>
        /// 工艺单项
        /// </summary>
        public TechnologyItem TechnologyItem
        {
            // Held in DevExpress property storage; this is the selected grid row that
            // DeleteProcess removes and that NewProcess sets to the last added row.
            get => GetProperty(() => TechnologyItem);
            set
            {
                if (TechnologyItem == value)
                {
                    return;
                }

                SetProperty(() => TechnologyItem, value);
                RaisePropertyChanged(nameof(TechnologyItem));
            }
        }

        /// <summary>
        /// 当前选择的工艺列表
        /// </summary>
        public List<TechnologyItem> TechnologyItemList
        {
            get => _technologyItemList;
            set
            {
                if (_technologyItemList == value)
                {
                    return;
                }

                _technologyItemList = value;
                // IsSaveBtnEnabled is derived from the list count, so replacing the list notifies
                // it as well; methods that change the list in place must raise both notices
                // themselves.
                RaisePropertyChanged(nameof(IsSaveBtnEnabled));
                RaisePropertyChanged(nameof(TechnologyItemList));
            }
        }

        /// <summary>
        /// 顶部标高
        /// </summary>
        public Level TopLevel
        {
            get => _topLevel;
            set
            {
                if (_topLevel == value)
                {
                    return;
                }

                _topLevel = value;
                RaisePropertyChanged(nameof(TopLevel));
            }
        }

        /// <summary>
        /// 是否是垂直面做法
        /// </summary>
        public bool VerticalTechnology
        {
            get => _verticalTechnology;
            // Only InitData or a subclass sets this. It decides which depots are listed, whether a
            // default top level is chosen, and whether OkClick checks top against base.
            protected set
            {
                if (_verticalTechnology == value)
                {
                    return;
                }

                _verticalTechnology = value;
                RaisePropertyChanged(nameof(VerticalTechnology));
            }
        }

        /// <summary>
        /// Wpf调用的方法
        /// </summary>
        /// <param name="formObj"></param>
        [Command]
        public virtual void CancelClick(object formObj)
        {
            // A non-Window argument does nothing; setting DialogResult to false closes a window
            // shown with ShowDialog.
            if (formObj is Window form)
            {
                form.DialogResult = false;
            }
        }

        /// <summary>
        /// Wpf调用的方法
        /// </summary>
        /// <param name="processObj"></param>
        [Command]
        public void DeleteProcess(object processObj)
        {
            // The selected row is removed, not the command argument, which is ignored. A null list
            // or no selection does nothing.
            if (TechnologyItemList == null || TechnologyItem == null)
            {
                return;
            }

            TechnologyItemList.Remove(TechnologyItem);
            // The selection is cleared because its row no longer exists in the list.
            TechnologyItem = null;
            RaisePropertiesChanged(nameof(TechnologyItemList));
            RaisePropertiesChanged(nameof(IsSaveBtnEnabled));
        }

        /// <summary>
        /// Wpf调用的方法，综合下拉菜单，双击事件
        /// </summary>
        [Command]
        public void DepotDoubleClick()
        {
            // Rows are reloaded only when a different, non-null depot is chosen, so
            // double-clicking the depot already loaded keeps the current row edits. For example,
            // with five edited rows and a depot of three rows, the list is cleared and ends with
            // those three.
            if (CurSelectedDepot != TechnologyDepot && CurSelectedDepot != null)
            {
                TechnologyItemList.Clear();
                for (var index = 0; index < CurSelectedDepot.TechnologyList.Count; index++)
                {
                    var sourceItem = CurSelectedDepot.TechnologyList[index];
                    // Each row is passed through DeepCopyWithDataContractSerializer with
                    // TechnologyItem and MaterialDepot as known types. The result, not the depot's
                    // own item object, goes into the list.
                    var itemCopy = sourceItem.DeepCopyWithDataContractSerializer<TechnologyItem>(new[] { typeof(TechnologyItem), typeof(MaterialDepot) });
                    TechnologyItemList.Add(itemCopy);
                }

                // Records which depot is loaded. This is compared above on the next double-click
                // and supplies the default subclass in ProcessesSaveAs.
                TechnologyDepot = CurSelectedDepot;

                RaisePropertiesChanged(nameof(TechnologyItemList));
                RaisePropertiesChanged(nameof(IsSaveBtnEnabled));
            }
        }

        /// <summary>
        /// Wpf调用的方法，新增行，弹出材料库
        /// </summary>
        /// <param name="ownerObj"></param>
        [Command]
        public void NewProcess(object ownerObj)
        {
            // The picker lists the material depots of the shared document held by
            // DepotDocumentManager.
            var materialSelection = new SelectMaterialDepotViewModel(DepotDocumentManager.DepotDocument.MaterialDepotList);
            bool? ret = new SelectMaterialDepotForm
            {
                Owner = ownerObj as Window,
                DataContext = materialSelection,
                ShowInTaskbar = false
            }.ShowDialog();

            // A cancelled or closed picker (false or null) leaves the rows unchanged. Picking two
            // materials adds two rows and selects the second.
            if (ret.HasValue && ret.Value)
            {
                // newItem starts as the current selection so that, if nothing was picked, the
                // selection is reassigned unchanged.
                var newItem = TechnologyItem;
                foreach (var material in materialSelection.CurrSelectedItems)
                {
                    newItem = new TechnologyItem
                    {
                        MaterialDepot = material
                    };
                    // One row per chosen material; after the loop newItem is the last added row,
                    // which becomes the selection.
                    TechnologyItemList.Add(newItem);
                }
                RaisePropertyChanged(nameof(TechnologyItemList));
                RaisePropertyChanged(nameof(IsSaveBtnEnabled));

                TechnologyItem = newItem;
            }
        }
        /// <summary>
        /// Wpf调用的方法
        /// </summary>
        /// <param name="formObj"></param>
        [Command]
        public virtual void OkClick(object formObj)
        {
            // Nothing happens unless the argument is a Window. For vertical technologies, a
            // CompareValue result below zero at tolerance 1e-05 means the top level is lower than
            // the base. For example, base 3.0 and top 0.0 shows a warning and keeps the dialog
            // open, while equal levels pass.
            if (formObj is Window form)
            {
                // 消息提醒
                if (VerticalTechnology && MathCalcFunc.CompareValue(TopLevel.Elevation, BaseLevel.Elevation, 1e-05) < 0)
                {
                    DXMessageBox.Show(form, "顶部约束高度不能低于底部约束!", "温馨提示");
                    return;
                }
                // An empty row list also keeps the dialog open, matching the IsSaveBtnEnabled
                // rule.
                if (TechnologyItemList.Count == 0)
                {
                    DXMessageBox.Show(form, "做法不能为空!", "温馨提示");
                    return;
                }

                // Both checks return before this line, so Modeling only runs on accepted input;
                // setting DialogResult to true closes the window before Modeling starts.
                form.DialogResult = true;

                Modeling();
            }
        }

        /// <summary>
        /// 工艺另存为
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void ProcessesSaveAs(object param)
        {
            // With no rows there is nothing to save, so the command does nothing.
            if (TechnologyItemList.Count > 0)
            {
                List<string> typeList = new List<string>();
                string initType;
                // Only one type is offered, and it contains the keyword that InitData filters on
                // for this orientation.
                if (VerticalTechnology)
                {
                    typeList.Add("垂直面");
                    initType = "垂直面";
                }
                else
                {
                    typeList.Add("水平面");
                    initType = "水平面";
                }

                // The suggested subclass is that of the loaded depot, or empty when none has been
                // loaded.
                var initChild = string.Empty;
                if (TechnologyDepot != null)
                {
                    initChild = TechnologyDepot.SubClass;
                }

                var depotNaming = new AddNewTechDepotViewModel(initChild, initType, DepotList, typeList);
                bool? ret = new AddNewTechDepotForm
                {
                    Owner = param as Window,
                    DataContext = depotNaming,
                    ShowInTaskbar = false,
                }.ShowDialog();

                if (ret.HasValue && ret.Value)
                {
                    var newDepot = new TechnologyDepot
                    {
                        TechnologyName = depotNaming.DepotItemName,
                        SubClass = depotNaming.SubClassName,
                        TechnologyType = depotNaming.TypeName,
                    };
                    // The new depot receives the current row objects themselves, so later edits to
                    // these rows in the dialog also change the saved depot.
                    newDepot.TechnologyList.AddRange(TechnologyItemList);
                    // DepotList is changed in place, so its notice is raised by hand; the new
                    // depot then becomes both the loaded and the selected depot.
                    DepotList.Add(newDepot);

                    RaisePropertiesChanged(nameof(DepotList));
                    TechnologyDepot = newDepot;
                    CurSelectedDepot = newDepot;

                    // The new depot is first merged into the caller's list and then written
                    // through DepotDocumentManager.Save.
                    Apply2Document();
                    DepotDocumentManager.Save("");
                }
            }
        }

        /// <summary>
        /// 应用到初始化工艺列表
        /// </summary>
        protected void Apply2Document()
        {
            // Each DepotList entry not already found by IndexOf (default equality) is appended, so
            // repeated calls never add a depot twice. The depots that InitData filtered out are
            // already in initDepotList and stay untouched; a null list (room constructor) skips
            // everything.
            if (initDepotList != null)
            {
                for (var index = 0; index < DepotList.Count; index++)
                {
                    var depot = DepotList[index];
                    if (initDepotList.IndexOf(depot) < 0)
                    {
                        initDepotList.Add(depot);
                    }
                }
            }
        }

        /// <summary>
        /// 获取是否是垂直面
        /// </summary>
        /// <returns></returns>
        protected virtual bool GetIsVerticalTechnology()
        {
            // The base answer is horizontal; a subclass returns true to switch InitData and
            // OkClick to vertical rules.
            return false;
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        protected void InitData()
        {
            //是否是垂直方向的工艺
            VerticalTechnology = GetIsVerticalTechnology();

            if (initDepotList != null && initDepotList.Count > 0)
            {
                foreach (var technologyDepot in initDepotList)
                {
                    if (!string.IsNullOrEmpty(technologyDepot.TechnologyType))
                    {
                        // A depot whose type contains "垂直" is listed for vertical work and one
                        // containing "水平" for horizontal work, for example "垂直面" or "水平面". A null
                        // or empty type is never listed.
                        if ((VerticalTechnology && technologyDepot.TechnologyType.IndexOf("垂直", System.StringComparison.Ordinal) >= 0) ||
                            (!VerticalTechnology && technologyDepot.TechnologyType.IndexOf("水平", System.StringComparison.Ordinal) >= 0))
                        {
                            DepotList.Add(technologyDepot);
                        }
                    }
                }
            }
            RaisePropertiesChanged(nameof(DepotList));

            var lvCollector = new FilteredElementCollector(rvtDoc);
            // Only level instances are collected, not element types.
            var levels = lvCollector.OfClass(typeof(Level)).WhereElementIsNotElementType().ToElements();
            if (levels.Count > 0)
            {
                //标高
                foreach (var element in levels)
                {
                    LevelList.Add(element as Level);
                }
                // The sort order fixes the index order that the default top level relies on below.
                LevelList.Sort(LevelTool.LevelElevaComparison);
                RaisePropertiesChanged(nameof(LevelList));

                // The current level is matched by integer id against the collected list, so
                // BaseLevel is the same object that sits in LevelList. If a current level exists
                // but has no match, BaseLevel keeps its earlier value.
                var curLevel = LevelTool.GetCurrentLevel(rvtDoc);
                if (curLevel != null)
                {
                    foreach (var level in LevelList)
                    {
                        if (level.Id.IntegerValue == curLevel.Id.IntegerValue)
                        {
                            BaseLevel = level;
                            break;
                        }
                    }
                }
                else
                {
                    // Without a current level, the first level in sorted order becomes the base.
                    BaseLevel = LevelList[0];
                }

                //增加对垂直面的初始化，顶部标高和底部标高默认选中相邻的标高
                if (VerticalTechnology)
                {
                    //顶部标高
                    if (BaseLevel != null)
                    {
                        var curLevelIndex = LevelList.IndexOf(BaseLevel);
                        // The default top level is the next level in LevelList, or the base itself
                        // when the base is last. For example, with L1, L2, L3 and base L2 the top
                        // is L3, and with base L3 the top is L3. If BaseLevel is null, TopLevel
                        // stays unset.
                        if (curLevelIndex < LevelList.Count - 1)
                        {
                            TopLevel = LevelList[curLevelIndex + 1];
                        }
                        else
                        {
                            TopLevel = BaseLevel;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 建模
        /// </summary>
        protected virtual void Modeling()
        {
        }

        /// <summary>
        /// 初始化工艺库
        /// </summary>
        protected List<TechnologyDepot> initDepotList;

        /// <summary>
        /// 建模参考点
        /// </summary>
        protected XYZ modelingDirectPoint;

        /// <summary>
        /// 参考的路径列表
        /// </summary>
        protected List<Element> pathElementList;

        /// <summary>
        /// 文档
        /// </summary>
        protected Document rvtDoc;

        protected UIApplication uiApp;

        /// <summary>
        /// Holds the combo box selection, which can differ from _technologyDepot, the depot whose
        /// rows are loaded; DepotDoubleClick makes them equal.
        /// </summary>
        private TechnologyDepot _curSelectedDepot;

        /// <summary>
        /// 工艺库列表
        /// </summary>
        private List<TechnologyDepot> _depotList;

        /// <summary>
        /// 标高列表
        /// </summary>
        private List<Level> _levelList;

        /// <summary>
        /// 工艺库
        /// </summary>
        private TechnologyDepot _technologyDepot;

        /// <summary>
        /// 当前选择的工艺列表
        /// </summary>
        private List<TechnologyItem> _technologyItemList;

        /// <summary>
        /// 顶部标高
        /// </summary>
        private Level _topLevel;

        /// <summary>
        /// 是否是垂直面做法
        /// </summary>
        private bool _verticalTechnology;
    }
}
