/*
 * Backs the sprinkler system settings dialog. The constructor reads the shared SprayTransConfig
 * instance and fills the bound properties. Each hazard level keeps its own pipe diameter table in
 * the config's DangerousLevelReferences. Changing DangerousLevel stores the current table under
 * the old level, then loads the new level's table or builds it from defaults. The main settings
 * are persisted only when OK runs SavaData, followed by AnalysisData. The advanced dialog instead
 * saves its own values as soon as it returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Core;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.AppAddin.Const;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;
using Sollanix.ModBIM.MEPModel.AppAddin.Listener;
using Sollanix.ModBIM.MEPModel.AppAddin.View;
using MessageBox = System.Windows.MessageBox;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class SpraySystemSettingViewModel : CadRecognitionBaseViewModel
    {

        /// <summary>
        /// Rows of the diameter table for the current DangerousLevel. Once this collection is
        /// loaded from or stored into the config dictionary, the same object is that level's entry
        /// there, so row edits show through both.
        /// </summary>
        private ObservableCollection<PipeDiameterReferenceItem> _pipeDiameterReferenceList;
        /// <summary>
        /// 管径对应表数据
        /// </summary>
        public ObservableCollection<PipeDiameterReferenceItem> PipeDiameterReferenceList
        {
            get { return _pipeDiameterReferenceList; }
            set
            {
                // Reference comparison: assigning the same collection instance raises no
                // notification, while a different instance holding equal rows still does.
                if (_pipeDiameterReferenceList == value)
                {
                    return;
                }
                _pipeDiameterReferenceList = value;
                RaisePropertyChanged(() => PipeDiameterReferenceList);
            }
        }

        /// <summary>
        /// Holds the table rows currently selected, possibly several. DeleteItem removes these rows
        /// and HasItemSelected tests the count.
        /// </summary>
        private ObservableCollection<PipeDiameterReferenceItem> _curSelectedItem;
        /// <summary>
        /// 管径对选中的对应数据
        /// </summary>
        public ObservableCollection<PipeDiameterReferenceItem> CurSelectedItem
        {
            get { return _curSelectedItem; }
            set
            {
                if (_curSelectedItem == value)
                {
                    return;
                }
                _curSelectedItem = value;
                RaisePropertyChanged(() => CurSelectedItem);
            }
        }

        /// <summary>
        /// Filled in InitFormData from the keys of the config's DangerousLevelReferences, so the
        /// offered levels are exactly the levels the config holds.
        /// </summary>
        private ObservableCollection<string> _dangerousLevelList;
        /// <summary>
        /// 灭火危险等级
        /// </summary>
        public ObservableCollection<string> DangerousLevelList
        {
            get { return _dangerousLevelList; }
            set
            {
                if (_dangerousLevelList == value)
                {
                    return;
                }
                _dangerousLevelList = value;
                RaisePropertyChanged(() => DangerousLevelList);
            }
        }

        /// <summary>
        /// 危险等级 如 中 
        /// </summary>
        public string DangerousLevel
        {
            // The value lives in the base class property store through GetProperty and SetProperty
            // rather than in a backing field. The setter below also changes the shared config and
            // PipeDiameterReferenceList.
            get { return GetProperty(() => DangerousLevel); }
            set
            {
                if (string.Equals(DangerousLevel, value))
                {
                    return;
                }
                // DangerousLevel still holds the old level here, so the table being left is stored
                // under the level it belongs to. For example, moving from A to B saves A's edited
                // rows as A's entry before B's rows load. On the first assignment from
                // InitFormData the old value is null, so nothing is stored. Only the in-memory
                // config instance changes here; SaveData is not called.
                if (!string.IsNullOrEmpty(DangerousLevel))
                {
                    if (SprayTransConfig.Intance().DangerousLevelReferences.ContainsKey(DangerousLevel))
                    {
                        SprayTransConfig.Intance().DangerousLevelReferences[DangerousLevel] = PipeDiameterReferenceList;
                    }
                    else
                    {
                        SprayTransConfig.Intance().DangerousLevelReferences.Add(DangerousLevel, PipeDiameterReferenceList);
                    }
                }
                SetProperty(() => DangerousLevel, value);

                //获取配置文件存储或者有限默认加载配置管径表
                PipeDiameterReferenceList = SprayTransConfig.Intance().DangerousLevelReferences[DangerousLevel];
                if (PipeDiameterReferenceList == null)
                {
                    // A null entry is replaced with the built-in rows for the level. Each row
                    // passes through Clone and gets owner pointed at the new list. The new list
                    // reaches the dictionary only on the next level change or in SavaData.
                    var defaultItems = PipeDiameterReferenceInfo.GetSupportPipeDiameterReferenceItems(DangerousLevel);
                    PipeDiameterReferenceList = new ObservableCollection<PipeDiameterReferenceItem>();
                    foreach (var defaultItem in defaultItems)
                    {
                        var newItem = PipeDiameterReferenceInfo.Clone(defaultItem);
                        newItem.owner = PipeDiameterReferenceList;
                        PipeDiameterReferenceList.Add(newItem);
                    }
                }
                RaisePropertyChanged(() => DangerousLevel);
            }
        }

        private bool _isSprayNoDouble;
        /// <summary>
        /// 是否去喷头去重标识
        /// </summary>
        public bool IsSprayNoDouble
        {
            get { return _isSprayNoDouble; }
            set
            {
                if (_isSprayNoDouble == value)
                {
                    return;
                }
                _isSprayNoDouble = value;
                RaisePropertyChanged(() => IsSprayNoDouble);
            }
        }

        /// <summary>
        /// Kept in the config as an int. The enum at the end of the class defines the two values.
        /// </summary>
        private SpraySpreadType _sprayType;

        public SpraySpreadType SprayType
        {
            get { return _sprayType; }
            set
            {
                if (_sprayType == value)
                {
                    return;
                }
                _sprayType = value;
                RaisePropertyChanged(() => SprayType);
            }
        }

        /// <summary>
        /// Display names of the spread choices. InitFormData fills this with three fixed
        /// RecognitionConst entries; the chosen one is kept as text in SpeadTypeName.
        /// </summary>
        private ObservableCollection<string> _speadTypeNameList;   

        public ObservableCollection<string> SpeadTypeNameList
        {
            get { return _speadTypeNameList; }
            set
            {
                if (_speadTypeNameList == value)
                {
                    return;
                }
                _speadTypeNameList = value;
                RaisePropertyChanged(() => SpeadTypeNameList);
            }
        }
        private string _speadTypeName;
        public string SpeadTypeName
        {
            get { return _speadTypeName; }
            set
            {
                if (string.Equals(_speadTypeName, value))
                {
                    return;
                }
                _speadTypeName = value;
                RaisePropertyChanged(() => SpeadTypeName);
            }
        }


        /// <summary>
        /// These integer settings and the IsOnlyMainSprPipe flag are copied one to one from the
        /// config in InitFormData and back to it in SavaData. HighLevelSetting also copies them
        /// from the advanced dialog.
        /// </summary>
        private int _mainPipeMaxMergeLen;
        /// <summary>
        /// 主管合并阻力上限
        /// </summary>
        public int MainPipeMaxMergeLen
        {
            get { return _mainPipeMaxMergeLen; }
            set
            {
                if (_mainPipeMaxMergeLen == value)
                {
                    return;
                }
                _mainPipeMaxMergeLen = value;
                RaisePropertyChanged(() => MainPipeMaxMergeLen);
            }
        }

        private int _maxMergeLen;
        /// <summary>
        /// 支管合并阻力上限
        /// </summary>
        public int MaxMergeLen
        {
            get { return _maxMergeLen; }
            set
            {
                if (_maxMergeLen == value)
                {
                    return;
                }
                _maxMergeLen = value;
                RaisePropertyChanged(() => MaxMergeLen);
            }
        }

        private int _verPipeDiameter;
        /// <summary>
        /// 垂直水管管径
        /// </summary>
        public int VerPipeDiameter
        {
            get { return _verPipeDiameter; }
            set
            {
                if (_verPipeDiameter == value)
                {
                    return;
                }
                _verPipeDiameter = value;
                RaisePropertyChanged(() => VerPipeDiameter);
            }
        }

        private int _pipeSepLength;
        /// <summary>
        /// 管段分割长度
        /// </summary>
        public int PipeSepLength
        {
            get { return _pipeSepLength; }
            set
            {
                if (_pipeSepLength == value)
                {
                    return;
                }
                _pipeSepLength = value;
                RaisePropertyChanged(() => PipeSepLength);
            }
        }

        private int _fittingDistance;
        /// <summary>
        /// 管件间距 图中支管2、3、4、5、6、8的连接间距
        /// </summary>
        public int FittingDistance
        {
            get { return _fittingDistance; }
            set
            {
                if (_fittingDistance == value)
                {
                    return;
                }
                _fittingDistance = value;
                RaisePropertyChanged(() => FittingDistance);
            }
        }

        private bool _isOnlyMainSprPipe;
        /// <summary>
        /// 是否改变主喷淋水管的管径
        /// </summary>
        public bool IsOnlyMainSprPipe
        {
            get { return _isOnlyMainSprPipe; }
            set
            {
                if (_isOnlyMainSprPipe == value)
                {
                    return;
                }
                _isOnlyMainSprPipe = value;
                RaisePropertyChanged(() => IsOnlyMainSprPipe);
            }
        }

        private int _mainPipeDiameter;
        /// <summary>
        /// 主喷淋水管管径
        /// </summary>
        public int MainPipeDiameter
        {
            get { return _mainPipeDiameter; }
            set
            {
                if (_mainPipeDiameter == value)
                {
                    return;
                }
                _mainPipeDiameter = value;
                RaisePropertyChanged(() => MainPipeDiameter);
            }
        }

        private int _spreadDiameter;
        /// <summary>
        /// 喷头大于3.6米支管管径
        /// </summary>
        public int SpreadDiameter
        {
            get { return _spreadDiameter; }
            set
            {
                if (_spreadDiameter == value)
                {
                    return;
                }
                _spreadDiameter = value;
                RaisePropertyChanged(() => SpreadDiameter);
            }
        }


        public SpraySystemSettingViewModel(Document doc, UIApplication uiApplication) : base(doc, uiApplication)
        {
            // The collections exist before InitFormData runs, because it calls Clear and Add on
            // them. Leaving them null would make those calls throw.
            PipeDiameterReferenceList = new ObservableCollection<PipeDiameterReferenceItem>();
            CurSelectedItem = new ObservableCollection<PipeDiameterReferenceItem>();
            DangerousLevelList = new ObservableCollection<string>();
            SpeadTypeNameList = new ObservableCollection<string>();
            //读取数据
            InitFormData();
        }
        /// <summary>
        /// 读取数据
        /// </summary>
        void InitFormData()
        {  //初始化数据
            // ReadData runs first so that the level keys, the chosen level and every scalar read
            // below come from what the config loads.
            SprayTransConfig.Intance().ReadData();
            DangerousLevelList.Clear();
            foreach (var dangerousLevelReference in SprayTransConfig.Intance().DangerousLevelReferences)
            {
                DangerousLevelList.Add(dangerousLevelReference.Key);
            }

            // Assigning the level after the key list is filled runs the setter, which loads or
            // builds that level's table into PipeDiameterReferenceList.
            DangerousLevel = SprayTransConfig.Intance().DangerousLevel;
            SpeadTypeNameList.Clear();
            SpeadTypeNameList.Add(RecognitionConst.UpSpread);
            SpeadTypeNameList.Add(RecognitionConst.DownSpread);
            SpeadTypeNameList.Add(RecognitionConst.UpAndDownSpread);
            SpeadTypeName = SprayTransConfig.Intance().SpeadTypeName;

            IsSprayNoDouble = SprayTransConfig.Intance().IsSprayNoDouble;
            // The stored int is cast straight to the enum: 0 gives Cross and 1 gives UnCross.
            SprayType = (SpraySpreadType)SprayTransConfig.Intance().SprayType;
            MainPipeMaxMergeLen = SprayTransConfig.Intance().MainPipeMaxMergeLen;
            MaxMergeLen = SprayTransConfig.Intance().MaxMergeLen;
            VerPipeDiameter = SprayTransConfig.Intance().VerPipeDiameter;
            PipeSepLength = SprayTransConfig.Intance().PipeSepLength;
            FittingDistance = SprayTransConfig.Intance().FittingDistance;

            IsOnlyMainSprPipe = SprayTransConfig.Intance().IsOnlyMainSprPipe;
            MainPipeDiameter = SprayTransConfig.Intance().MainPipeDiameter;
            SpreadDiameter = SprayTransConfig.Intance().SpreadDiameter;
        }

        /// <summary>
        /// 确定按钮点击事件
        /// 界面拆分分析和取消的时候不保存值，只有缺点的时候保存值
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void OkButtonClick(object param)
        {
            // Only acts when the command parameter is the window itself. Any other parameter
            // leaves the settings unsaved and the window open.
            var window = param as Window;
            if (window != null)
            {
                // Setting DialogResult closes a window shown with ShowDialog. The settings are
                // then saved, and AnalysisData hands this view model to a new listener.
                window.DialogResult = true;
                SavaData();
                AnalysisData();
            }
        }

        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void CancelButtonClick(object param)
        {
            var window = param as Window;
            if (window != null)
            {
                // Closes with false and saves nothing, so scalar edits are dropped. A table stored
                // by switching levels stays only in the in-memory config.
                window.DialogResult = false;

            }
        }
        /// <summary>
        /// 分析数据
        /// </summary>
        public void AnalysisData()
        {
            try
            {
                // The listener is created with uiApp and the ShowForm step, and then gets a
                // reference to this view model. Any exception thrown here is caught and dropped,
                // so the dialog result and the saved data stay in place.
                var listener = new SpraySystemListener(uiApp, StepEnum.ShowForm);
                listener.SystemSettingViewModel = this;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 数据存储
        /// </summary>
        public void SavaData()
        {
            // Writes the current table under the current level, adding the key when the config
            // does not have it yet.
            if (SprayTransConfig.Intance().DangerousLevelReferences.ContainsKey(DangerousLevel))
            {
                SprayTransConfig.Intance().DangerousLevelReferences[DangerousLevel] = PipeDiameterReferenceList;
            }
            else
            {
                SprayTransConfig.Intance().DangerousLevelReferences.Add(DangerousLevel, PipeDiameterReferenceList);
            }

            //存储对应文件管径信息
            SprayTransConfig.Intance().DangerousLevel = DangerousLevel;

            SprayTransConfig.Intance().IsSprayNoDouble = IsSprayNoDouble;
            SprayTransConfig.Intance().SpeadTypeName = SpeadTypeName;
            SprayTransConfig.Intance().SprayType = (int)SprayType;
            SprayTransConfig.Intance().MainPipeMaxMergeLen = MainPipeMaxMergeLen;
            SprayTransConfig.Intance().MaxMergeLen = MaxMergeLen;
            SprayTransConfig.Intance().VerPipeDiameter = VerPipeDiameter;
            SprayTransConfig.Intance().PipeSepLength = PipeSepLength;
            SprayTransConfig.Intance().FittingDistance = FittingDistance;
            SprayTransConfig.Intance().IsOnlyMainSprPipe = IsOnlyMainSprPipe;
            SprayTransConfig.Intance().MainPipeDiameter = MainPipeDiameter;
            SprayTransConfig.Intance().SpreadDiameter = SpreadDiameter;


            // Every field is copied into the config instance first, and this single SaveData call
            // then persists them together.
            SprayTransConfig.Intance().SaveData();
        }

        /// <summary>
        /// 删除按钮
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void DeleteItem(object param)
        {
            // With no rows selected the command does nothing.
            if (CurSelectedItem.Count > 0)
            {
                // Refuses any delete that would leave the table empty. With 3 rows and 3 selected,
                // 3 - 3 = 0 < 1, so the message shows and nothing is removed. With 2 selected, 1
                // row remains and the removal goes ahead.
                if (PipeDiameterReferenceList.Count - CurSelectedItem.Count < 1)
                {
                    DXMessageBox.Show("当前对应表至少需要一条数据", "提示");
                    return;
                }

                // Walks the selection from its last index down to 0, so indexes stay valid even if
                // the selection shrinks as rows leave the table.
                for (int i = CurSelectedItem.Count - 1; i > -1; i--)
                {
                    PipeDiameterReferenceList.Remove(CurSelectedItem[i]);
                }
            }
        }

        /// <summary>
        /// 默认设置按钮
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void DefaultItem(object param)
        {
            //获取默认管径表
            var items = PipeDiameterReferenceInfo.GetSupportPipeDiameterReferenceItems(DangerousLevel);
            // Clears and refills the existing collection instead of assigning a new one. Bindings,
            // and any config entry holding this same object, therefore see the default rows. Each
            // new row gets owner set to this list.
            PipeDiameterReferenceList.Clear();
            foreach (var item in items)
            {
                var newItem = PipeDiameterReferenceInfo.Clone(item);
                newItem.owner = PipeDiameterReferenceList;
                PipeDiameterReferenceList.Add(newItem);
            }
        }

        /// <summary>
        /// 危险等级说明
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void DangerLevelInfoItem(object param)
        {
            // Opens the hazard level explanation window modally. Nothing from it flows back into
            // the settings.
            DangerousLevelInfomationForm dangerousLevelInfomationForm = new DangerousLevelInfomationForm();
            dangerousLevelInfomationForm.ShowDialog();
        }

        /// <summary>
        /// 高级按钮
        /// </summary>
        /// <param name="param"></param>
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void HighLevelSetting(object param)
        {
            SpraySystemHighSettingForm spraySystemHighSettingForm = new SpraySystemHighSettingForm();
            // The advanced view model is built from this one. Its values are copied back only when
            // that dialog returns true.
            var dataContext = new SpraySystemHighSettingViewModel(this);
            spraySystemHighSettingForm.DataContext = dataContext;
            if (spraySystemHighSettingForm.ShowDialog().Value)
            {
                //将高级按钮界面数据赋给前面喷淋系统设置
                MainPipeMaxMergeLen = dataContext.MainPipeMaxMergeLen;
                MaxMergeLen = dataContext.MaxMergeLen;
                VerPipeDiameter = dataContext.VerPipeDiameter;
                PipeSepLength = dataContext.PipeSepLength;
                FittingDistance = dataContext.FittingDistance;
                IsOnlyMainSprPipe = dataContext.IsOnlyMainSprPipe;
                MainPipeDiameter = dataContext.MainPipeDiameter;
                SpreadDiameter = dataContext.SpreadDiameter;
                // Unlike the main dialog, these eight values are written to the config and saved
                // at once, without waiting for OK.
                SprayTransConfig.Intance().MainPipeMaxMergeLen = MainPipeMaxMergeLen;
                SprayTransConfig.Intance().MaxMergeLen = MaxMergeLen;
                SprayTransConfig.Intance().VerPipeDiameter = VerPipeDiameter;
                SprayTransConfig.Intance().PipeSepLength = PipeSepLength;
                SprayTransConfig.Intance().FittingDistance = FittingDistance;
                SprayTransConfig.Intance().IsOnlyMainSprPipe = IsOnlyMainSprPipe;
                SprayTransConfig.Intance().MainPipeDiameter = MainPipeDiameter;
                SprayTransConfig.Intance().SpreadDiameter = SpreadDiameter;
                SprayTransConfig.Intance().SaveData();
            }
        }

        /// <summary>
        /// 判断是否有选中项
        /// </summary>
        /// <returns></returns>
        public bool HasItemSelected()
        {
            // True when at least one table row is selected.
            return CurSelectedItem.Count > 0;
        }

        /// <summary>
        /// The numeric values match the int SprayType stored in the config. InitFormData and
        /// SavaData convert between them with casts.
        /// </summary>
        public enum SpraySpreadType
        {
            Cross = 0,
            UnCross = 1
        }
    }
}
