/*
 * Builds the cable tray recognition dialog from CAD line, label and point data, then creates the
 * systems in the Revit document. InitShowData stores the inputs and calls RefreshData. RefreshData
 * recomputes sourceParams and rebuilds Items with one row per system, in the same order. The
 * DrawWay, CombinedMaxDistance and DefaultHeight setters write into the shared config object and
 * call RefreshData, so each change rebuilds the rows and drops any edits made to them.
 * CreateModeling copies the row edits back into sourceParams by index and builds everything inside
 * one TransactionGroup. InitShowData must therefore run before CreateModeling.
 */
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.API.DllInterface;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.ModBIM.MEPModel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class BridgeFrameRecogntionViewModel: CadRecognitionBaseViewModel
    {
        /// <summary>
        /// The config object read by the setting getters below and written by their setters; within
        /// this class it is saved only after CreateModeling succeeds.
        /// </summary>
        private CableTransConfig configData;
        //获取数据所需数
        private string[] lineList;
        private string[] labelList;
        private XYZ[] pointList;
        private CableTraySystem[] sourceParams;
        /// <summary>
        /// 绘制方式列表
        /// </summary>
        private List<string> drawWayList;
        /// <summary>
        /// 桥架类型列表
        /// </summary>
        private List<string> bridgeFrameTypeList;
        /// <summary>
        /// 构造
        /// </summary>
        public BridgeFrameRecogntionViewModel(Autodesk.Revit.DB.Document document, Autodesk.Revit.UI.UIApplication uiApplication): base(document, uiApplication)
        {
            this.TitleName = "电气电线桥架CAD识别创建";
            this.configData = CableTransConfig.Intance();
            this.DrawWayList = new List<string> { "单线绘制", "双线绘制" };
            // This runs the DrawWay setter, which sets configData.isDan and calls RefreshData.
            // RefreshData does nothing yet because lineList is still null, so it does not matter
            // that the type list is loaded afterwards.
            this.DrawWay = DrawWayList[0];
            this.InitTypeList();
        }

        /// <summary>
        /// 获取模型类型
        /// </summary>
        public void InitTypeList()
        {
            this.BridgeFrameTypeList = CadRecognitionHelper.GetFamilyTypeList(doc, "桥架类型");
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="lines"></param> 
        /// <param name="labels"></param>
        /// <param name="points"></param>
        public void InitShowData(List<string> lines,List<string> labels,List<XYZ> points)
        {
            // The arrays are kept so that later setting changes can call RefreshData and recompute
            // from the same CAD input.
            this.lineList = lines.ToArray();
            this.labelList = labels.ToArray();
            this.pointList = points.ToArray();
            this.RefreshData();
        }

        /// <summary>
        /// 刷新页面数据
        /// </summary>
        public void RefreshData()
        {
            // pointList is not checked here; RefreshData is a no-op until InitShowData has
            // supplied lines and labels.
            if (lineList != null && labelList != null)
            {
                //清除界面数据
                this.Items.Clear();
                // The selection is cleared too, because it would otherwise hold rows that are no
                // longer in Items.
                this.SelectItems.Clear();

                //重新获取数据
                sourceParams = CSharpToInstanceParam.GetDianLanSystemData(
                    InstanceBuilder._DwgFullPath, lineList, labelList, pointList, ref InstanceBuilder._DwgTrans);

                // A single type name is chosen once and given to every row; rows can be changed
                // later through BatchChanges.
                string bridgeFrameType = CadRecognitionHelper.GetTypeName(this.BridgeFrameTypeList);
                //根据获取的数据重写界面赋值
                for (int i = 0; i < sourceParams.Length; i++)
                {
                    BridgeFrameRecogntionViewModelItem sysModelType = new BridgeFrameRecogntionViewModelItem(IdGenerator);
                    // Names are numbered from 1, so index 0 becomes system 1 and index 2 becomes
                    // system 3.
                    sysModelType.Name = "电线桥架系统" + (i + 1);
                    sysModelType.Count = sourceParams[i]._MyCableTrayInstanceParam.Length;
                    sysModelType.BridgeFrameType = bridgeFrameType;
                    // Every row starts at the level height read from the document, converted with
                    // an int cast.
                    sysModelType.Offset = (int)CadRecognitionHelper.GetLevelHeight(doc);
                    this.Items.Add(sysModelType);
                }
            }
        }

        /// <summary>
        /// 绘制方式列表
        /// </summary>
        public List<string> DrawWayList
        {
            get { return drawWayList; }
            set
            {
                // This is a reference comparison, so assigning a new list with the same contents
                // still raises the notification.
                if (this.drawWayList == value)
                {
                    return;
                }
                drawWayList = value;
                this.RaisePropertyChanged(nameof(DrawWayList));
            }
        }

        /// <summary>
        /// 绘制类型
        /// </summary>
        public string DrawWay
        {
            // The value is stored through the base class's GetProperty and SetProperty rather than
            // in a backing field.
            get { return GetProperty<string>(() => DrawWay); }
            set
            {
                if (string.Equals(DrawWay, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetProperty<string>(() => DrawWay, value);
                // Only the first option sets isDan to true; any other value sets it to false.
                if (value.Equals("单线绘制")) { 
                    configData.isDan = true;
                } else { 
                    configData.isDan = false;
                }
                // The rows are rebuilt with the new drawing mode, which discards any names, types
                // or offsets edited in the grid.
                RefreshData();
                RaisePropertyChanged(nameof(DrawWay));
            }
        }

        /// <summary>
        /// 桥架类型列表
        /// </summary>
        public List<string> BridgeFrameTypeList
        {
            get => bridgeFrameTypeList;
            set
            {
                if (bridgeFrameTypeList == value)
                {
                    return;
                }
                bridgeFrameTypeList = value;
                this.RaisePropertyChanged(nameof(BridgeFrameTypeList));
            }
        }

        /// <summary>
        /// 合并最大距离：默认为100(mm);
        /// </summary>
        public int CombinedMaxDistance
        {
            // This value is read from and written to configData directly; changing it recomputes
            // the systems through RefreshData.
            get { return configData.maxLen; }
            set
            {
                if (CombinedMaxDistance == value)
                {
                    return;
                }
                configData.maxLen = value;
                RefreshData();
                this.RaisePropertyChanged(nameof(CombinedMaxDistance));
            }
        }

        /// <summary>
        /// 默认高度：默认为2000(mm)
        /// </summary>
        public int DefaultHeight
        {
            // Like CombinedMaxDistance, this value lives in configData, and changing it triggers a
            // full RefreshData.
            get { return configData.defHeight; }
            set
            {
                if (DefaultHeight == value)
                {
                    return;
                }
                configData.defHeight = value;
                RefreshData();
                this.RaisePropertyChanged(nameof(DefaultHeight));
            }
        }

        public override bool CreateModeling()
        {
            //创建组
            for (int i = 0; i < this.Items.Count; i++)
            {
                // Items[i] corresponds to sourceParams[i] only because RefreshData adds the rows
                // in the same order as the array; adding, removing or reordering rows would break
                // this mapping.
                BridgeFrameRecogntionViewModelItem sysItem = this.Items[i] as BridgeFrameRecogntionViewModelItem;
                CableTraySystem sysPrm = sourceParams[i];
                sysPrm._SystemName = sysItem.Name;
                sysPrm._SymbolName = sysItem.BridgeFrameType;
                sysPrm._Offset = sysItem.Offset;
            }

            // The group bundles the transactions made while building into one unit, so they can be
            // merged or rolled back together.
            TransactionGroup transactionGroup = new TransactionGroup(doc);
            try
            {
                transactionGroup.Start("桥架识别创建");
                //移动剩余进度条
                int coutAll = 0;
                foreach (CableTraySystem sysPrm in sourceParams)
                {
                    coutAll += sysPrm._MyCableTrayInstanceParam.Length;
                    coutAll += sysPrm._IntListArr.Count;
                }
                var barProgress = Sollanix.QUAMEVIK.ToolKit.Utils.Common.ThreadingProgressHelper
                    .CreateProgressBar("3D实例模型生成进度条:", coutAll);
                // Kept on top so the progress window stays visible over the Revit window during a
                // long build.
                Sollanix.QUAMEVIK.ToolKit.Utils.Common.ThreadingProgressHelper.ThreadingProgressWindow.Topmost = true;
                foreach (CableTraySystem sysPrm in sourceParams)
                {
                    InstanceBuilder.JdCreateCableTraySystem(doc, sysPrm, barProgress);
                }
                // The static window reference is set to null after closing, so a later run starts
                // without a stale window.
                if (Sollanix.QUAMEVIK.ToolKit.Utils.Common.ThreadingProgressHelper.ThreadingProgressWindow != null)
                {
                    Sollanix.QUAMEVIK.ToolKit.Utils.Common.ThreadingProgressHelper.CloseProgressWindow();
                    Sollanix.QUAMEVIK.ToolKit.Utils.Common.ThreadingProgressHelper.ThreadingProgressWindow = null;
                }
                // Assimilate merges the inner transactions into a single undo step.
                transactionGroup.Assimilate();

            }
            catch (Exception)
            {
                if (Sollanix.QUAMEVIK.ToolKit.Utils.Common.ThreadingProgressHelper.ThreadingProgressWindow != null)
                {
                    Sollanix.QUAMEVIK.ToolKit.Utils.Common.ThreadingProgressHelper.CloseProgressWindow();
                }
                // On any exception the whole group is rolled back, so a partly built system is not
                // kept; the exception is not rethrown and false is returned without saving.
                if (transactionGroup.GetStatus() == TransactionStatus.Started)
                {
                    transactionGroup.RollBack();
                }
                return false;
            }
            // The config is saved, and true returned, once the creation has succeeded.
            configData.SaveData();
            return true;
        }

        /// <summary>
        /// 批量修改
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command()]
        public void BatchChanges(object param)
        {
            // The dialog opens only when rows are selected; otherwise the command does nothing.
            if (SelectItems.Count > 0)
            {
                JdBatchChangesForm win = new JdBatchChangesForm();
                // The dialog's starting offset is the current level height, the same default that
                // RefreshData gives each row.
                int offset = (int)CadRecognitionHelper.GetLevelHeight(doc);
                JdBatchChangesViewModel changVm = new JdBatchChangesViewModel(this.BridgeFrameTypeList, offset);
                win.DataContext = changVm;
                bool? dialogResult = win.ShowDialog();
                // Values are applied only when the dialog is confirmed; rows that are not
                // BridgeFrameRecogntionViewModelItem are skipped.
                if (dialogResult == true)
                {
                    foreach (RecognitionBaseViewModelItem item in SelectItems)
                    {
                        BridgeFrameRecogntionViewModelItem jdItem = item as BridgeFrameRecogntionViewModelItem;
                        if (jdItem != null)
                        {
                            jdItem.Offset = changVm.Offset;
                            jdItem.BridgeFrameType = changVm.BridgeFrameType;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 默认宽度配置
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command()]
        public void DefaultWithClick(object param)
        {
            DefaultWidthForm view = new DefaultWidthForm();
            // The dialog receives the config's width list to show as its starting values.
            DefaultWidthViewModel vm = new DefaultWidthViewModel(this.configData.listWidth);
            view.DataContext = vm;
            bool? dialogResult = view.ShowDialog();
            if (dialogResult == true)
            {
                //更新数据
                this.configData.listWidth.Clear();
                foreach (DefaultWidthViewModelItem item in vm.WidthList)
                {
                    this.configData.listWidth.Add(item.Width);
                }
            }
        }

    }
}
