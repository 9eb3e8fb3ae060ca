/*
 * Drives the pipe recognition dialog: lines and labels chosen from a CAD drawing become PipeSystem
 * records through CSharpToInstanceParam.GetPipeSystemData, and each record appears as one editable
 * row in Items. The merge distance and the arc segment length live in the shared
 * PipeLineTransConfig object, and changing either one rebuilds every row, which discards edits
 * made in the rows. CreateModeling copies the row settings back onto the records by position,
 * builds each system inside one transaction group, then saves the config. InitShowData must run
 * before any rows exist, and BatchChanges edits the selected rows together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.API.DllInterface;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using PipeSystem = Sollanix.ModBIM.MEPModel.API.ModelParam.PipeSystem;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class PipeLineRecognitionViewModel : CadRecognitionBaseViewModel
    {
        /// <summary>
        /// Set only by InitShowData; while either array is null, RefreshData does nothing and no
        /// rows are shown.
        /// </summary>
        private string[] lineList;
        private string[] labelList;
        /// <summary>
        /// Holds one record per row in Items, in the same order; CreateModeling pairs Items[i] with
        /// sourceParams[i], so the two must always be rebuilt together.
        /// </summary>
        private PipeSystem[] sourceParams;
        /// <summary>
        /// The getters of the four numeric properties read from this shared config instance, so it
        /// must be assigned before any of them is read.
        /// </summary>
        private PipeLineTransConfig configData;
        
        #region 构造函数
        public PipeLineRecognitionViewModel(Document document, Autodesk.Revit.UI.UIApplication uiApplication) :
            base(document, uiApplication)
        {
            TitleName = "管线识别";
            FamilyTypeList =new List<string>();
            PipeLineTypeList = new List<string>();
            // Runs before configData is assigned, which is fine because it only queries the
            // document and reads no config-backed property.
            InitTypeList();
            configData = PipeLineTransConfig.Intance();
        }

        public void InitTypeList()
        {
            // Both lists supply the default selections in RefreshData, so a document with no types
            // of either family leaves the rows without a default selection.
            FamilyTypeList = CadRecognitionHelper.GetFamilyTypeList(doc, "系统类型");
            PipeLineTypeList = CadRecognitionHelper.GetFamilyTypeList(doc, "卫浴设施");
        }

        public void InitShowData(List<string> lines, List<string> labels)
        {
            // ToArray makes new arrays, so later changes the caller makes to its lists do not
            // reach RefreshData.
            lineList = lines.ToArray();
            labelList = labels.ToArray();
            RefreshData();
        }

        public void RefreshData()
        {
            if (lineList != null && labelList != null)
            {
                // Rows and selection are cleared before the rebuild, so any values edited in the
                // rows are lost whenever this runs.
                Items.Clear();
                SelectItems.Clear();
                // Nothing is ever added to this list, so an empty vents array is passed on.
                var vents = new List<XYZ>();
                // _DwgTrans is passed by ref, so this call can replace the drawing transform held
                // by InstanceBuilder.
                sourceParams = CSharpToInstanceParam.GetPipeSystemData(InstanceBuilder._DwgFullPath, lineList, labelList, vents.ToArray(), CombinedMaxDistance,
                    ArcPipeMaxSegmentLen, ref InstanceBuilder._DwgTrans);
                // Picks the default pipe type: the first name containing 立管, otherwise the first
                // name, or null when the list is empty. E.g. ["A", "B立管"] gives "B立管".
                string _PipeLine = PipeLineTypeList.FirstOrDefault();
                foreach (string _Sy in PipeLineTypeList)
                {
                    if (_Sy.Contains("立管"))
                    {
                        _PipeLine = _Sy;
                        break;
                    }
                }
                
                
                // Read once here and applied to every row below.
                double levelHeight = CadRecognitionHelper.GetLevelHeight(doc);
                
                
                foreach (var item in sourceParams)
                {
                    PipeLineRecognitionViewModelItem newItem = new PipeLineRecognitionViewModelItem(IdGenerator);
                    newItem.Name = item._Name;
                    // Count is the number of horizontal pipe records in this system.
                    newItem.Count = item._MyHorPipeInstanceParam.Length;
                    newItem.HorizontalPipeOffset = item._HorOffset;
                    newItem.SelectFamilyType = FamilyTypeList.FirstOrDefault();
                    newItem.SelectPipeLineType = _PipeLine;
                    // The cast truncates toward zero, e.g. 2999.6 becomes 2999.
                    newItem.HorizontalPipeOffset = (int)levelHeight;
                    
                    Items.Add(newItem);
                }
            }
        }

        #endregion

        #region 外部交互参数
        /// <summary>
        /// Changing this value rebuilds all rows, because it is an input of GetPipeSystemData.
        /// </summary>
        public int CombinedMaxDistance
        {
            get => configData.CombinedMaxDistance;
            set
            {
                if (CombinedMaxDistance == value) return;
                configData.CombinedMaxDistance = value;
                RefreshData();
                RaisePropertyChanged("CombinedMaxDistance");
            }
        }

        /// <summary>
        /// Applied to every system as _HorDia in CreateModeling; unlike the distance and segment
        /// length, changing it does not rebuild the rows.
        /// </summary>
        public int PipleLineDiameter
        {
            get => configData.PipleLineDiameter;
            set
            {
                if (PipleLineDiameter == value) return;
                configData.PipleLineDiameter = value;
                RaisePropertyChanged("PipleLineDiameter");
            }
        }

        public int ArcPipeMaxSegmentLen
        {
            get => configData.ArcPipeMaxSegmentLen;
            set
            {
                if (ArcPipeMaxSegmentLen == value) return;
                configData.ArcPipeMaxSegmentLen = value;
                RefreshData();
                RaisePropertyChanged("ArcPipeMaxSegmentLen");
            }
        }

        /// <summary>
        /// Passed to JdCreatePipeSystem for every system; changing it leaves the rows as they are.
        /// </summary>
        public int PipeSpacing
        {
            get => configData.PipeSpacing;
            set
            {
                if (PipeSpacing == value) return;
                configData.PipeSpacing = value;
                RaisePropertyChanged("PipeSpacing");
            }
        }
        #endregion
        
        #region 引用类型选择列表
        private List<string> _famliy;
        public List<string> FamilyTypeList
        {
            get => _famliy;
            set
            {
                if (_famliy == value) return;
                _famliy = value;
                RaisePropertyChanged("FamilyTypeList");
            }
        }

        private List<string> _pipeLine;

        public List<string> PipeLineTypeList
        {
            get => _pipeLine;
            set
            {
                if (_pipeLine == value) return;
                _pipeLine = value;
                RaisePropertyChanged("PipeLineTypeList");
            }
        }
        #endregion

        #region 按钮事件
        /// <summary>
        /// Writes each row's offset, system type and pipe type back onto the record at the same
        /// index, then builds all systems; returns false if any build throws.
        /// </summary>
        public override bool CreateModeling()
        {
            // 从界面数据生成sourceParams
            for (int i = 0; i < Items.Count; i++)
            {
                PipeLineRecognitionViewModelItem item = Items[i] as PipeLineRecognitionViewModelItem;
                // Relies on Items and sourceParams having the same length and order, as
                // RefreshData builds them.
                PipeSystem param = sourceParams[i];
                param._HorOffset = item.HorizontalPipeOffset;
                param._SystemTypeName = item.SelectFamilyType;
                param._PipeSymbolName = item.SelectPipeLineType;
                param._HorDia = PipleLineDiameter;
            }
            // The group gathers the transactions of every JdCreatePipeSystem call, so Assimilate
            // leaves a single undo entry and RollBack removes every system built so far.
            TransactionGroup tg = new TransactionGroup(doc);
            bool succeeded = true;
            
                  try
                  {
                      tg.Start("CAD管线识别");
                      // Progress total is each system's horizontal pipes plus its _IntListArr
                      // entries, e.g. (3 pipes, 2 entries) and (4 pipes, 0 entries) give 9.
                      int _N = 0;
                      foreach (var _Sy in sourceParams)
                      {
                          _N+= _Sy._MyHorPipeInstanceParam.Length + _Sy._IntListArr.Count;
                      }
                      IProgress<int> progress = ThreadingProgressHelper.CreateProgressBar("正在创建管线…", _N);
                      ThreadingProgressHelper.ThreadingProgressWindow.Topmost = true;
                      foreach (var _Sy in sourceParams)
                      {
                          InstanceBuilder.JdCreatePipeSystem(doc, _Sy, PipeSpacing, progress);
                      }
                      // The window is closed and its reference cleared before the group is
                      // assimilated.
                      if (ThreadingProgressHelper.ThreadingProgressWindow != null)
                      {
                          ThreadingProgressHelper.CloseProgressWindow();
                          ThreadingProgressHelper.ThreadingProgressWindow = null;
                      }
                      tg.Assimilate();
                  }
                  catch (Exception error)
                  {
                      if (ThreadingProgressHelper.ThreadingProgressWindow != null)
                      {
                          ThreadingProgressHelper.CloseProgressWindow();
                      }
                      // On failure, only a group still in the Started state is rolled back. The
                      // method still saves the config and returns false.
                      if (tg.GetStatus()==TransactionStatus.Started)
                      {
                          tg.RollBack();
                      }
                      succeeded = false;
                      Autodesk.Revit.UI.TaskDialog.Show(TitleName, error.Message);
                  }
                  
            // Runs on both success and failure, so the numeric settings are saved either way.
            configData.SaveData();
            return succeeded;
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void BatchChanges(object param)
        {
            // Does nothing when no row is selected.
            if (SelectItems.Count > 0)
            {
                JdBatchChangesForm pbf = new JdBatchChangesForm();
                double levelHeight = CadRecognitionHelper.GetLevelHeight(doc);
                // The dialog offers the same type lists as the rows and starts from the level
                // height truncated to int.
                JdBatchChangesViewModel model = new JdBatchChangesViewModel(FamilyTypeList, PipeLineTypeList, (int)levelHeight, true);
                pbf.DataContext = model;
                bool? dialogResult = pbf.ShowDialog();
                // Only a true result applies the values; a cancelled or closed dialog leaves the
                // rows untouched.
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    foreach (var item in SelectItems)
                    {
                        PipeLineRecognitionViewModelItem pItem = item as PipeLineRecognitionViewModelItem;
                        // Rows of any other type are skipped.
                        if (pItem == null)
                            continue;
                        
                        // Each selected row receives all three dialog values.
                        pItem.HorizontalPipeOffset = model.Offset;
                        pItem.SelectFamilyType = model.SystemType;
                        pItem.SelectPipeLineType = model.PipeLineType;
                    }
                }
            }
        }
        #endregion
    }
}
