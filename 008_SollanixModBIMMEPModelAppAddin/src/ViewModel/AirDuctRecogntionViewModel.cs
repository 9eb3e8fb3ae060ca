/*
 * Drives the air duct recognition settings window on top of CadRecognitionBaseViewModel.
 * InitShowData stores the line, label and point inputs, and RefreshData runs the duct extraction.
 * It keeps the resulting DuctSystem array and builds one editable row per system, in the same
 * order. Alignment, merge distance, default height and the width list are read from and written
 * straight into the DuctTransConfig object, and changing most of them rebuilds the rows.
 * CreateModeling copies each row's choices back into its DuctSystem, builds the ducts inside one
 * transaction group with a progress window, and saves the configuration only on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.API.DllInterface;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.MEPModel.Utils;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class AirDuctRecogntionViewModel : CadRecognitionBaseViewModel
    {
        /// <summary>
        /// 配置数据
        /// </summary>
        private DuctTransConfig configData;

        /// <summary>
        /// 线集合
        /// </summary>
        private string[] lineList;
        /// <summary>
        /// 标记集合
        /// </summary>
        private string[] labelList;
        /// <summary>
        /// 连接点集合
        /// </summary>
        private XYZ[] pointList;

        /// <summary>
        /// 风管数据
        /// </summary>
        private DuctSystem[] sourceParams;

        /// <summary>
        /// Backing fields for the list properties below; their setters skip notification when the
        /// same list instance is assigned again.
        /// </summary>
        private List<string> _alignmentList;
        private List<string> _familyTypeList;
        private List<string> _airDuctTypeList;

        #region constructor
        /// <summary>
        /// 风管识别系统ViewModel
        /// </summary>
        /// <param name="document"></param>
        /// <param name="uiApplication"></param>
        public AirDuctRecogntionViewModel(Document document, UIApplication uiApplication) : base(document, uiApplication)
        {
            TitleName = "风管设置";
            // These three names must match the literals tested by the Is*Alignment properties,
            // CreateModeling and BatchChanges. Their order is the index stored in the
            // configuration's AlignType.
            AlignmentList = new List<string> { "底部对齐", "顶部对齐", "中心对齐" };
            // Type lists are loaded before any rows exist, because RefreshData takes its per-row
            // defaults from them.
            InitTypeList();
            RefreshVisibleLine();
            #region 初始化配置数据
            // configData has to be assigned before AlignmentIndex is read in the next step, since
            // that getter dereferences it.
            configData = DuctTransConfig.Intance();
            // The window's combo starts at the configured alignment, which CreateModeling reads.
            Alignment = AlignmentList[AlignmentIndex];
            #endregion
        }
        #endregion

        #region ' Function initialization comboboxlist  function '

        /// <summary>
        /// 初始化 类型
        /// </summary>
        public void InitTypeList()
        {
            // FamilyTypeList holds air system types and AirDuctTypeList holds duct types. Rows
            // keep the former in SelectFamilyType and the latter in SelectPipeLineType, which
            // CreateModeling writes to _SystemTypeName and _SymbolName.
            FamilyTypeList = CadRecognitionHelper.GetFamilyTypeList(doc, "风系统类型");
            AirDuctTypeList = CadRecognitionHelper.GetFamilyTypeList(doc, "风管类型");
        }

        #endregion 

        /// <summary>
        /// 刷新配置参数界面显示内容
        /// </summary>
        public void RefreshVisibleLine()
        {
            // The three flags are computed from Alignment, so only change notification is needed
            // for the bound views to update.
            RaisePropertyChanged("IsBottomAlignment");
            RaisePropertyChanged("IsTopAlignment");
            RaisePropertyChanged("IsCenterAlignment");
        }

        /// <summary>
        /// 刷新数据界面
        /// </summary>
        public void InitShowData(List<string> lines, List<string> labels, List<XYZ> points)
        {
            // ToArray copies the elements, so later changes to the caller's lists do not alter
            // what RefreshData passes to the extraction.
            lineList = lines.ToArray();
            labelList = labels.ToArray();
            pointList = points.ToArray();
            RefreshData();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void RefreshData()
        {
            // Nothing happens until InitShowData has supplied lines and labels; the point array is
            // not checked here.
            if (lineList != null && labelList != null)
            {
                // Rows and selection are rebuilt from scratch, so any per-row edits made earlier
                // are discarded.
                Items.Clear();
                SelectItems.Clear();
                // The excluded-line list is always empty here. The extraction call below fills
                // sourceParams and receives InstanceBuilder._DwgTrans by ref, so it can change
                // that shared value.
                var excludeLine = new List<string>();
                // 获取数据
                sourceParams = CSharpToInstanceParam.GetFengGuanData(InstanceBuilder._DwgFullPath, lineList, excludeLine.ToArray(), labelList, pointList, ref InstanceBuilder._DwgTrans);
                // Every row starts with this one duct type name and the first system type, so
                // FamilyTypeList must hold at least one entry.
                string systemTypeName = CadRecognitionHelper.GetTypeName(AirDuctTypeList);
                // The level height is truncated to int for all three offsets; for example, 2999.7
                // gives 2999 for bottom, center and top alike.
                double layheight = CadRecognitionHelper.GetLevelHeight(doc);
                foreach (var param in sourceParams)
                {
                    var item = new AirDuctRecogntionViewModelItem(IdGenerator)
                    {
                        Name = param._SystemName,
                        Count = param._MyDuctInstanceParam.Length,
                        SelectFamilyType = FamilyTypeList[0],
                        SelectPipeLineType = systemTypeName,
                        BottomOffset = (int)layheight,
                        Offset = (int)layheight,
                        TopOffset = (int)layheight
                    };
                    // Rows are appended in sourceParams order, and CreateModeling relies on
                    // Items[j] matching sourceParams[j].
                    Items.Add(item);
                }
            }
        }
        #region ' Function ListProperty '

        /// <summary>
        /// 对齐方式类型列表
        /// </summary>
        public List<string> AlignmentList
        {
            get => _alignmentList;
            set
            {
                if (_alignmentList == value)
                {
                    return;
                }
                _alignmentList = value;
                RaisePropertyChanged("AlignmentList");
            }
        }

        /// <summary>
        /// 选中的对齐方式
        /// </summary>
        public string Alignment
        {
            get => GetProperty(() => Alignment);
            set
            {
                // The ordinal check stops repeated notifications and configuration writes when the
                // same entry is chosen again.
                if (string.Equals(Alignment, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty(() => Alignment, value);
                RefreshVisibleLine();
                RaisePropertyChanged("IsBottomAlignment");
                RaisePropertyChanged("IsTopAlignment");
                RaisePropertyChanged("IsCenterAlignment");
                // The index, not the text, goes into the configuration; a text not found in
                // AlignmentList stores -1. It is written to disk only when CreateModeling succeeds
                // and calls SaveData.
                AlignmentIndex = AlignmentList.IndexOf(value);
            }
        }

        /// <summary>
        /// 选中的对齐方式
        /// </summary>
        public int AlignmentIndex
        {
            // There is no backing field: the value is read from and written to
            // configData.AlignType directly.
            get => configData.AlignType;
            set
            {
                if (AlignmentIndex == value)
                {
                    return;
                }
                configData.AlignType = value;
                RaisePropertyChanged("AlignmentIndex");
            }
        }

        #endregion

        #region ' Function BindingProperty '

        /// <summary>
        /// 系统内合并最大距离
        /// </summary>
        public int CombinedMaxDistance
        {
            get => configData.maxLen;
            set
            {
                if (CombinedMaxDistance == value)
                {
                    return;
                }
                // The new value is stored before RefreshData rebuilds the rows, which also throws
                // away row edits.
                configData.maxLen = value;
                RefreshData();
                RaisePropertyChanged("CombinedMaxDistance");
            }
        }

        /// <summary>
        /// 默认高度
        /// </summary>
        public int DefaultHeight
        {
            get => configData.defHeight;
            set
            {
                if (DefaultHeight == value)
                {
                    return;
                }
                // As with the merge distance, the configuration is updated first, then the rows
                // are rebuilt and row edits are lost.
                configData.defHeight = value;
                RefreshData();
                RaisePropertyChanged("DefaultHeight");
            }
        }

        #endregion

        #region Binding List

        /// <summary>
        /// 管道类型
        /// </summary>
        public List<string> FamilyTypeList
        {
            get => _familyTypeList;
            set
            {
                if (_familyTypeList == value)
                {
                    return;
                }
                _familyTypeList = value;
                RaisePropertyChanged("FamilyTypeList");
            }
        }
        /// <summary>
        /// 风管制作类型列表
        /// </summary>
        public List<string> AirDuctTypeList
        {
            get => _airDuctTypeList;
            set
            {
                if (_airDuctTypeList == value)
                {
                    return;
                }
                _airDuctTypeList = value;
                RaisePropertyChanged("AirDuctTypeList");
            }
        }

        #endregion

        #region IsVisible

        /// <summary>
        /// 底部对齐 隐藏
        /// </summary>
        public bool IsBottomAlignment => this.Alignment == "底部对齐";
        /// <summary>
        /// 顶部对齐 隐藏
        /// </summary>
        public bool IsTopAlignment => this.Alignment == "顶部对齐";
        /// <summary>
        /// 中心对齐 隐藏
        /// </summary>
        public bool IsCenterAlignment => this.Alignment == "中心对齐";
        #endregion

        #region 创建模型

        /// <summary>
        /// 创建模型
        /// </summary>
        /// <returns></returns>
        public override bool CreateModeling()
        {
            // 模型创建
            for (int j = 0; j < Items.Count; j++)
            {
                // Rows are matched to systems by position. The cast assumes every row is an
                // AirDuctRecogntionViewModelItem, which is what RefreshData creates.
                var item = Items[j] as AirDuctRecogntionViewModelItem;
                var param = sourceParams[j];
                int offset;
                // Only the offset column for the current alignment is used. For example, under top
                // alignment a row with TopOffset 3000 and BottomOffset 2800 sends 3000.
                if (Alignment.Equals("底部对齐"))
                {
                    offset = item.BottomOffset;
                }
                else if (Alignment.Equals("顶部对齐"))
                {
                    offset = item.TopOffset;
                }
                else
                {
                    offset = item.Offset;
                }

                // The DuctSystem objects are changed in place, so these choices remain in
                // sourceParams even if creation later fails.
                param._SystemTypeName = item.SelectFamilyType;
                param._SymbolName = item.SelectPipeLineType;
                param._Offset = offset;
            }
            var transGroup = new TransactionGroup(doc);
            try
            {
                transGroup.Start("k");
                // The progress total counts each system's duct instances plus its _IntListArr
                // entries; two systems with 5+3 and 4+1 give 13. If sourceParams was never built,
                // this loop throws and the catch returns false.
                var all = 0;
                foreach (var item in sourceParams)
                {
                    all += (item._MyDuctInstanceParam.Length + item._IntListArr.Count);
                }

                var progressHandle = ThreadingProgressHelper.CreateProgressBar("正在生成风管", all);
                // Topmost keeps the progress window above other non-topmost windows while the
                // ducts are created.
                ThreadingProgressHelper.ThreadingProgressWindow.Topmost = true;
                foreach (var param in sourceParams)
                {
                    InstanceBuilder.JdCreateDuctSystem(doc, param, progressHandle);
                }
                // The static reference is cleared after closing, so the null check here does not
                // act on a window that is already closed.
                if (ThreadingProgressHelper.ThreadingProgressWindow != null)
                {
                    ThreadingProgressHelper.CloseProgressWindow();
                    ThreadingProgressHelper.ThreadingProgressWindow = null;
                }
                // Assimilate merges the transactions committed inside the group into a single
                // undoable step.
                transGroup.Assimilate();
            }
            catch (Exception)
            {
                // On failure the progress window is closed, the work is rolled back and false is
                // returned without saving settings.
                if (ThreadingProgressHelper.ThreadingProgressWindow != null)
                {
                    ThreadingProgressHelper.CloseProgressWindow();
                }
                if (transGroup.GetStatus() == TransactionStatus.Started)
                {
                    // The status check calls RollBack only when the group actually started,
                    // undoing everything committed inside it.
                    transGroup.RollBack();
                }
                return false;
            }
            // Saves settings once the creation has succeeded.
            configData.SaveData();
            return true;
        }

        /// <summary>
        /// 批量修改
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void BatchChanges(object param)
        {
            // With no selected rows, the dialog is never shown.
            if (SelectItems.Count > 0)
            {
                var jdBatchChangesForm = new JdBatchChangesForm();
                int layheight = (int)CadRecognitionHelper.GetLevelHeight(doc);
                // The dialog is given both type lists and the level height truncated to int.
                var jdBatcheChangesViewModel = new JdBatchChangesViewModel(FamilyTypeList, AirDuctTypeList, layheight, false);
                jdBatchChangesForm.DataContext = jdBatcheChangesViewModel;
                var result = jdBatchChangesForm.ShowDialog();
                // ShowDialog can return null or false; only an explicit true applies the changes.
                if (result.HasValue && result.Value)
                {
                    foreach (var selectItem in SelectItems)
                    {
                        var item = selectItem as AirDuctRecogntionViewModelItem;
                        if (item == null)
                        {
                            continue;
                        }
                        // The batch offset goes only into the field for the current alignment; the
                        // other two offsets keep their values.
                        if (Alignment.Equals("底部对齐"))
                        {
                            item.BottomOffset = jdBatcheChangesViewModel.Offset;
                        }
                        else if (Alignment.Equals("顶部对齐"))
                        {
                            item.TopOffset = jdBatcheChangesViewModel.Offset;
                        }
                        else
                        {
                            item.Offset = jdBatcheChangesViewModel.Offset;
                        }
                        item.SelectFamilyType = jdBatcheChangesViewModel.SystemType;
                        item.SelectPipeLineType = jdBatcheChangesViewModel.PipeLineType;
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user edit the configured default width list. On OK, the list is emptied and
        /// refilled in the dialog's order, and the rows are rebuilt, which discards any row edits.
        /// </summary>
        [DevExpress.Mvvm.DataAnnotations.Command]
        /// <summary>
        /// 默认宽度
        /// </summary>
        /// <param name="param"></param>
        public void DefaultWithClick(object param)
        {
            var defaultList = new DefaultWidthForm();
            var defaultListViewModel = new DefaultWidthViewModel(configData.listWidth);
            defaultList.DataContext = defaultListViewModel;
            var result = defaultList.ShowDialog();
            if (result.HasValue && result.Value)
            {
                configData.listWidth.Clear();
                foreach (var defaultWidth in defaultListViewModel.WidthList)
                {
                    configData.listWidth.Add(defaultWidth.Width);
                }
                RefreshData();
            }
        }
        #endregion
    }
}
