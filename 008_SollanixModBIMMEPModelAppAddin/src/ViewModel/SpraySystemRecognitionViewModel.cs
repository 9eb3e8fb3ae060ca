/*
 * Drives the CAD-based sprinkler system recognition grid. The constructor loads the system, pipe
 * and sprinkler head type names from the Revit document. InitData must then run before
 * CreateModeling: it stores the recognized SprinklerSystem array and the settings, sets the spray
 * mode, and builds one row per system with default types and offsets. Row i in Items stays paired
 * with element i of the array. Rows can be edited one at a time or through the batch dialog.
 * CreateModeling validates the offsets, copies each row back into its SprinklerSystem, and creates
 * the elements inside a single transaction group, with a progress window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Sollanix.ModBIM.MEPModel.API.ModelParam;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.Utils;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using System.Windows;
using Autodesk.Revit.DB.Mechanical;
using DevExpress.Xpf.Core;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    /// <summary>
    /// 喷淋系统的识别VM
    /// </summary>
    public class SpraySystemRecognitionViewModel : CadRecognitionBaseViewModel
    {
        /// <summary>
        /// This field and sprinklerSystem are set only in InitData. Until then CreateModeling has
        /// nothing to work on.
        /// </summary>
        private SpraySystemSettingViewModel settingViewModel;
        private SprinklerSystem[] sprinklerSystem;
        /// <summary>
        /// 喷淋类型
        /// </summary>
        public string SpraySpreadType
        {
            get => GetProperty(() => SpraySpreadType);
            set
            {
                if (string.Equals(SpraySpreadType, value, StringComparison.Ordinal))
                    return;
                // Only three exact literal values change the visibility flags below. Any other
                // string is stored but leaves the previous flags in place.
                SetProperty(() => SpraySpreadType, value);

                if (SpraySpreadType == "上喷")
                {
                    UpSpreadIsVisible = true;
                    DownSpreadIsVisible = false;
                    SpreadNumColoumVisble = true;
                }
                else if (SpraySpreadType == "下喷")
                {
                    UpSpreadIsVisible = false;
                    DownSpreadIsVisible = true;
                    SpreadNumColoumVisble = true;
                }
                else if (SpraySpreadType == "上下喷")
                {
                    UpSpreadIsVisible = true;
                    DownSpreadIsVisible = true;
                    // In up-and-down mode both head columns are shown and the spray count column
                    // is hidden. InitData reads that hidden state to leave SpreadCount unassigned.
                    SpreadNumColoumVisble = false;
                }

                RaisePropertyChanged("SpraySpreadType");
            }
        }

        /// <summary>
        /// 上撒水是否可见
        /// </summary>
        private bool _UpSpreadIsVisible;
        public bool UpSpreadIsVisible
        {
            get => _UpSpreadIsVisible;
            set
            {
                if (_UpSpreadIsVisible == value)
                    return;
                _UpSpreadIsVisible = value;

                RaisePropertyChanged("UpSpreadIsVisible");
            }
        }

        /// <summary>
        /// 下撒水是否可见
        /// </summary>
        private bool _DownSpreadIsVisible;
        public bool DownSpreadIsVisible
        {
            get => _DownSpreadIsVisible;
            set
            {
                if (_DownSpreadIsVisible == value)
                    return;
                _DownSpreadIsVisible = value;

                RaisePropertyChanged("DownSpreadIsVisible");
            }
        }

        /// <summary>
        /// 撒水个数是否可见
        /// </summary>
        private bool _SpreadNumColoumVisble;
        public bool SpreadNumColoumVisble
        {
            get => _SpreadNumColoumVisble;
            set
            {
                if (_SpreadNumColoumVisble == value)
                    return;
                _SpreadNumColoumVisble = value;

                RaisePropertyChanged("SpreadNumColoumVisble");
            }
        }

        /// <summary>
        /// 喷淋系统类型列表
        /// </summary>
        private List<string> _SpraySystemTypeList;
        public List<string> SpraySystemTypeList
        {
            get => _SpraySystemTypeList;
            set
            {
                if (_SpraySystemTypeList == value)
                    return;
                _SpraySystemTypeList = value;

                RaisePropertyChanged("SpraySystemTypeList");
            }
        }
        /// <summary>
        /// 管道类型列表
        /// </summary>
        private List<string> _PipeFamilyTypeList;
        public List<string> PipeFamilyTypeList
        {
            get => _PipeFamilyTypeList;
            set
            {
                if (_PipeFamilyTypeList == value)
                    return;
                _PipeFamilyTypeList = value;

                RaisePropertyChanged("PipeFamilyTypeList");
            }

        }
        /// <summary>
        /// 下撒水类型
        /// </summary>
        private List<string> _SpreadTypeList;
        public List<string> SpreadTypeList
        {
            get => _SpreadTypeList;
            set
            {
                if (_SpreadTypeList == value)
                    return;
                _SpreadTypeList = value;

                RaisePropertyChanged("SpreadTypeList");
            }

        }

        public SpraySystemRecognitionViewModel(Document document, UIApplication uiApplication)
            : base(document, uiApplication)
        {
            TitleName = "杰氏喷淋系统识别";
            SpraySystemTypeList = new List<string>();
            PipeFamilyTypeList = new List<string>();
            SpreadTypeList = new List<string>();
            InitTypeList();

        }

        /// <summary>
        /// 加载族类型
        /// </summary>
        public void InitTypeList()
        {
            SpraySystemTypeList = CadRecognitionHelper.GetFamilyTypeList(doc, "系统类型");   //消防喷淋系统 族类型
            PipeFamilyTypeList = CadRecognitionHelper.GetFamilyTypeList(doc, "卫浴设施");     //管道类型  同时换管径
            // The extra default entry is appended only when the document yields at least one type,
            // so an empty list stays empty.
            if (PipeFamilyTypeList.Count > 0)
            {
                PipeFamilyTypeList.Add("默认管线类型");
            }
            SpreadTypeList = CadRecognitionHelper.GetFamilyTypeList(doc, "喷头"); //喷淋终端族类型
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="sSystem"></param>
        /// <param name="settingVM"></param>
        public void InitData(SprinklerSystem[] sSystem, SpraySystemSettingViewModel settingVM)
        {
            sprinklerSystem = sSystem;
            settingViewModel = settingVM;
            // The spray mode is set before any rows are built. This order matters because the
            // visibility flags it sets decide, further down, whether SpreadCount is filled.
            SpraySpreadType = settingViewModel.SpeadTypeName;

            Items.Clear();

            var levelHeight = CadRecognitionHelper.GetLevelHeight(doc); // 标高  offset
            string name = null;
            //对消防喷淋族类型进行处理
            foreach (var stype in SpraySystemTypeList)
            {
                // The first type whose name contains the fire sprinkler system text wins. The
                // fallback below uses the first list entry, so name stays null only when the list
                // is empty.
                if (stype.Contains("消防喷淋系统"))
                {
                    name = stype;
                    break;
                }
            }

            // Falls back to the first fitting type; the name stays empty if the document has no
            // pipe fitting types at all.
            if (string.IsNullOrEmpty(name) && SpraySystemTypeList.Count > 0)
            {
                name = SpraySystemTypeList[0];
            }

            //管道类型 显示消防喷淋管道
            var pipeType = CadRecognitionHelper.NeedPipeLineType(PipeFamilyTypeList);    //管道类型  同时换管径
            //上撒水类型 显示 上喷淋-带加压水
            var uptype = CadRecognitionHelper.NeedUpSpreadType(SpreadTypeList);

            //下撒水类型 显示 下喷淋-带加压水
            var downtype = CadRecognitionHelper.NeedDownSpreadType(SpreadTypeList);

            // Items was cleared above and receives exactly one row per system in array order. That
            // keeps the index pairing CreateModeling relies on.
            foreach (var sprinkler in sprinklerSystem)
            {
                ViewModelItem.SpraySystemRecognitionViewModelItem model =
                    new ViewModelItem.SpraySystemRecognitionViewModelItem(IdGenerator);
                //喷淋系统名称
                var n = sprinkler._Name;
                if (string.IsNullOrEmpty(n))
                {
                    // Because Items grows by one per pass, this default name uses the row's
                    // 1-based position. For example, an unnamed system reached after two rows
                    // becomes "消防喷淋系统3".
                    n = "消防喷淋系统" + (Items.Count + 1).ToString();
                }
                model.SystemName = n;
                //喷淋系统类型
                model.SelectSpraySystemType = name;
                //管道类型
                model.SelectPipeFamilyType = pipeType;
                //管道偏移量
                model.SprayPipeOffset = (int)levelHeight;
                //管线个数
                model.PipeCount = sprinkler._MyPipeInstanceParam.Length;
                //上撒水类型
                model.SelectUpSpreadType = uptype;
                //上撒水偏移量
                model.UpSpreadOffset = (int)levelHeight + 500;
                //下撒水类型
                model.SelectDownSpreadType = downtype;
                //下撒水偏移量
                model.DownSpreadOffset = (int)levelHeight - 500;
                // In up-and-down mode SpreadCount is not assigned here, so it keeps whatever value
                // the item starts with.
                if (SpreadNumColoumVisble)  //隐藏撒水个数则为上下喷 数量为0
                {
                    //撒水个数
                    model.SpreadCount = sprinkler._MySprinklerPos.Length;
                }

                Items.Add(model);
            }
        }
        /// <summary>
        /// 修改管线类型
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void ModifyPipesType(object param)
        {
            SpraySymbolSettingForm spraySymbolSettingForm = new SpraySymbolSettingForm();
            // The dialog is seeded with a fresh query of pipe types from the document rather than
            // the cached PipeFamilyTypeList, so it does not include the appended default entry.
            SpraySymbolSettingViewModel spraySymbolSettingViewModel = new SpraySymbolSettingViewModel(CadRecognitionHelper.GetFamilyTypeList(doc, "卫浴设施"));
            spraySymbolSettingForm.DataContext = spraySymbolSettingViewModel;
            spraySymbolSettingForm.ShowDialog();
        }
        /// <summary>
        /// 批量修改
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void BatchChanges(object param)
        {
            // With no selected rows the command does nothing and no dialog opens.
            if (SelectItems.Count > 0)
            {
                JdSprayBatchChangesForm jdSprayBatchChangesForm = new JdSprayBatchChangesForm();
                // The batch dialog receives the current type lists, the visibility flags and the
                // truncated level height as its starting offsets.
                JdSprayBatchChangesViewModel jdSprayBatchChangesViewModel = new JdSprayBatchChangesViewModel(SpraySystemTypeList, PipeFamilyTypeList, SpreadTypeList, UpSpreadIsVisible, DownSpreadIsVisible, (int)CadRecognitionHelper.GetLevelHeight(doc));
                jdSprayBatchChangesForm.DataContext = jdSprayBatchChangesViewModel;
                bool? result = jdSprayBatchChangesForm.ShowDialog();
                // A false or null dialog result discards the dialog's values. Only an explicit OK
                // applies them.
                if (result.HasValue && result.Value)
                {
                    foreach (var item in SelectItems)
                    {
                        SpraySystemRecognitionViewModelItem model = item as SpraySystemRecognitionViewModelItem;
                        // Selected items that are not recognition rows are skipped silently.
                        if(model != null)
                        {
                            model.SelectSpraySystemType = jdSprayBatchChangesViewModel.SelectSpraySystemType;
                            model.SelectPipeFamilyType = jdSprayBatchChangesViewModel.SelectPipeFamilyType;
                            model.SprayPipeOffset = jdSprayBatchChangesViewModel.SprayPipeOffset;
                            // Up or down head type and offset are overwritten only for the sides
                            // currently visible, so hidden columns keep their earlier values.
                            if (UpSpreadIsVisible)
                            {
                                model.SelectUpSpreadType = jdSprayBatchChangesViewModel.SelectUpSpreadType;
                                model.UpSpreadOffset = jdSprayBatchChangesViewModel.UpSpreadOffset;
                            }
                            if (DownSpreadIsVisible)
                            {
                                model.SelectDownSpreadType = jdSprayBatchChangesViewModel.SelectDownSpreadType;
                                model.DownSpreadOffset = jdSprayBatchChangesViewModel.DownSpreadOffset;
                            }
                        }
                    }
                }

            }

        }
        /// <summary>
        /// 创建模型
        /// </summary>
        /// <returns></returns>
        public override bool CreateModeling()
        {
            int count = 0; //线的数量
            for (int i = 0; i < Items.Count; i++)
            {
                var item = Items[i] as SpraySystemRecognitionViewModelItem;
                // Rows and systems are paired by index, which depends on InitData having filled
                // Items from the same array in the same order.
                var sp = sprinklerSystem[i];
                if (item != null)
                {
                    // The up offset must be strictly above the pipe offset. For example, pipe 3000
                    // with up 3000 is rejected. Rows before the failing one have already been
                    // copied into their SprinklerSystem when the method returns false.
                    if (item.UpSpreadOffset <= item.SprayPipeOffset && UpSpreadIsVisible)
                    {
                        DXMessageBox.Show("上喷偏移量大于喷淋管线偏移量，无法执行！", "提示", MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }

                    // The down offset must be strictly below the pipe offset. The check applies
                    // only while down heads are shown.
                    if (item.DownSpreadOffset >= item.SprayPipeOffset && DownSpreadIsVisible)
                    {
                        DXMessageBox.Show("下喷偏移量小于喷淋管线偏移量，无法执行！", "提示", MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                    sp._SystemTypeName = item.SelectSpraySystemType;
                    sp._PipeSymbolName = item.SelectPipeFamilyType;
                    sp._PipeOffset = item.SprayPipeOffset;
                    // All fields are copied regardless of visibility, so a hidden side carries its
                    // default or earlier values into the SprinklerSystem.
                    sp._SprinklerSymbolName = item.SelectUpSpreadType;
                    sp._SprinklerOffset = item.UpSpreadOffset;
                    sp._SprinklerSymbolName_Down = item.SelectDownSpreadType;
                    sp._SprinklerOffset_Down = item.DownSpreadOffset;
                }
            }

            // One group wraps every transaction that the creation calls make. Assimilate merges
            // them into a single undo step, and RollBack discards them all.
            TransactionGroup tg = new TransactionGroup(doc);
            try
            {
                tg.Start("杰氏喷淋系统识别");
                var totalCount = 0;
                foreach (var sp in sprinklerSystem)
                {
                    // The progress total counts pipes plus connectors plus sprinkler positions,
                    // with each position weighted by 7 when the selected mode is at index 2 of the
                    // list and by 4 otherwise. For example, 10 pipes, 5 connectors and 8 positions
                    // give 71 or 47.
                    if (settingViewModel.SpeadTypeNameList.IndexOf(settingViewModel.SpeadTypeName) == 2)
                    {
                        totalCount += sp._MyPipeInstanceParam.Length + sp._MyConnectorPos.Length + sp._MySprinklerPos.Length * 7;
                    }
                    else
                    {
                        totalCount += sp._MyPipeInstanceParam.Length + sp._MyConnectorPos.Length + sp._MySprinklerPos.Length * 4;
                    }
                }
                var progress = ThreadingProgressHelper.CreateProgressBar("创建消防喷淋管线...", totalCount);
                // The progress window is kept on top so it stays visible while elements are
                // created.
                ThreadingProgressHelper.ThreadingProgressWindow.Topmost = true;
                foreach (var sp in sprinklerSystem)
                {
                    // Each system receives the mode as its list index along with the
                    // main-pipe-only flag and the diameter and spacing settings from the settings
                    // view model. The shared progress object advances across all systems.
                    count += InstanceBuilder.JdCreateSpraySystem(doc, sp, settingViewModel.VerPipeDiameter, sp._MyPipeInstanceParam.Length,
                        settingViewModel.SpeadTypeNameList.IndexOf(settingViewModel.SpeadTypeName), settingViewModel.IsOnlyMainSprPipe, settingViewModel.MainPipeDiameter, settingViewModel.FittingDistance, progress);
                }

                // Closed here on success; when an exception is thrown the window is closed in the
                // catch below.
                if (ThreadingProgressHelper.ThreadingProgressWindow != null)
                {
                    ThreadingProgressHelper.CloseProgressWindow();
                    // The static window reference is cleared after closing, so later checks
                    // against null see that no window is open.
                    ThreadingProgressHelper.ThreadingProgressWindow = null;
                }

                tg.Assimilate();
            }
            catch (Exception)
            {
                if (ThreadingProgressHelper.ThreadingProgressWindow != null)
                {
                    ThreadingProgressHelper.CloseProgressWindow();
                }
                // Any exception rolls back everything made in the group, and the method returns
                // false.
                if (tg.GetStatus() == TransactionStatus.Started)
                {
                    // A rollback is attempted only while the group is still started. If the
                    // exception came from Start itself, the status check skips it.
                    tg.RollBack();
                }
                return false;
            }

            return true;
        }
    }
}
