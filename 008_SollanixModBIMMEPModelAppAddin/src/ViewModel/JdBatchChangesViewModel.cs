/*
 * Holds the state for a batch-change dialog that works in one of two modes, chosen by which
 * constructor is used. Pipeline mode covers system type, pipeline type and offset, while
 * bridge-frame mode covers bridge-frame type and offset. IsPipeType and IsNotPipeType hold
 * opposite Visibility values that the view can bind to show only the controls for the current
 * mode. Each selected value starts from the Helper extension applied to its list, and OkBtn or
 * Cancel sets the window's DialogResult.
 */
using System.Collections.Generic;
using System.Windows;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    /// <summary>
    /// 载荷批量修改界面模型
    /// </summary>
    public class JdBatchChangesViewModel : DevBaseViewModel
    {
        #region 字段

        /// <summary>是否是管线类型</summary>
        private Visibility _isPipeType;

        /// <summary>是否不是管道类型</summary>
        private Visibility _isNotPipeType;

        /// <summary>系统类型</summary>
        private string _systemType;

        /// <summary>管线类型</summary>
        private string _pipeLineType;

        /// <summary>偏移量</summary>
        private int _offset;

        /// <summary>桥架类型</summary>
        private string _bridgeFrameType;

        /// <summary>
        /// Backing list for the system-type choices; stays null in bridge-frame mode.
        /// </summary>
        private List<string> _systemTypeList;

        private List<string> _pipeLineTypeList;

        /// <summary>
        /// Backing list for bridge-frame choices; stays null in pipeline mode.
        /// </summary>
        private List<string> _bridgeFrameTypeList;
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public JdBatchChangesViewModel(List<string> systemList, List<string> typeList, int offset, bool isPipeLine = true)
        {
            // Pipeline mode shows the pipeline controls and hides the bridge-frame ones. Because
            // Hidden is used rather than Collapsed, the hidden controls still take layout space.
            IsPipeType = Visibility.Visible;
            IsNotPipeType = Visibility.Hidden;
            SystemTypeList = systemList;
            PipeLineTypeList = typeList;
            // Initial selections come from GetTypeName on each list; BridgeFrameType and its list
            // are left unset in this mode.
            SystemType = systemList.GetTypeName();
            PipeLineType = typeList.GetTypeName();
            if (isPipeLine)
            {
                // With isPipeLine true, the value from NeedPipeLineType replaces the one just set;
                // the setter raises a second notification only if it differs.
                PipeLineType = typeList.NeedPipeLineType();
            }
            Offset = offset;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public JdBatchChangesViewModel(List<string> bridgeFrameTypeList, int offset)
        {
            // Bridge-frame mode reverses the two visibilities; SystemType, PipeLineType and their
            // lists remain null.
            IsPipeType = Visibility.Hidden;
            IsNotPipeType = Visibility.Visible;
            BridgeFrameTypeList = bridgeFrameTypeList;
            BridgeFrameType = bridgeFrameTypeList.GetTypeName();
            Offset = offset;
        }

        #endregion

        #region 公开属性

        /// <summary>是否是管线类型</summary>
        public Visibility IsPipeType
        {
            get => _isPipeType;
            set
            {
                // Each setter skips notification when the value is unchanged, so re-assigning the
                // same value causes no rebinding.
                if (_isPipeType == value) return;
                _isPipeType = value;
                RaisePropertyChanged(nameof(IsPipeType));
            }
        }

        /// <summary>是否不是管线类型</summary>
        public Visibility IsNotPipeType
        {
            get => _isNotPipeType;
            set
            {
                if (_isNotPipeType == value) return;
                _isNotPipeType = value;
                RaisePropertyChanged(nameof(IsNotPipeType));
            }
        }

        /// <summary>系统类型</summary>
        public string SystemType
        {
            get => _systemType;
            set
            {
                if (string.Equals(_systemType, value)) return;
                _systemType = value;
                RaisePropertyChanged(nameof(SystemType));
            }
        }

        /// <summary>管线类型</summary>
        public string PipeLineType
        {
            get => _pipeLineType;
            set
            {
                if (string.Equals(_pipeLineType, value)) return;
                _pipeLineType = value;
                RaisePropertyChanged(nameof(PipeLineType));
            }
        }

        /// <summary>偏移量</summary>
        public int Offset
        {
            get => _offset;
            set
            {
                if (_offset == value) return;
                _offset = value;
                RaisePropertyChanged(nameof(Offset));
            }
        }

        /// <summary>桥架类型</summary>
        public string BridgeFrameType
        {
            get => _bridgeFrameType;
            set
            {
                if (string.Equals(_bridgeFrameType, value)) return;
                _bridgeFrameType = value;
                RaisePropertyChanged(nameof(BridgeFrameType));
            }
        }

        /// <summary>系统类型集合</summary>
        public List<string> SystemTypeList
        {
            get => _systemTypeList;
            set
            {
                // List properties compare by reference: editing the list in place raises nothing,
                // and only assigning another instance does.
                if (_systemTypeList == value) return;
                _systemTypeList = value;
                RaisePropertyChanged(nameof(SystemTypeList));
            }
        }

        /// <summary>管线材质集合</summary>
        public List<string> PipeLineTypeList
        {
            get => _pipeLineTypeList;
            set
            {
                if (_pipeLineTypeList == value) return;
                _pipeLineTypeList = value;
                RaisePropertyChanged(nameof(PipeLineTypeList));
            }
        }

        /// <summary>桥架类型集合</summary>
        public List<string> BridgeFrameTypeList
        {
            get => _bridgeFrameTypeList;
            set
            {
                if (_bridgeFrameTypeList == value) return;
                _bridgeFrameTypeList = value;
                RaisePropertyChanged(nameof(BridgeFrameTypeList));
            }
        } 
        #endregion

        #region 事件
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void OkBtn(object param)
        {
            if (!(param is Window window)) return;
            // In WPF, setting DialogResult on a window shown with ShowDialog also closes it, so no
            // explicit Close is needed and ShowDialog returns true to the caller.
            window.DialogResult = true;
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void Cancel(object param)
        {
            if (!(param is Window window)) return;
            // A false result closes the dialog the same way and makes ShowDialog return false,
            // reporting cancellation to the caller.
            window.DialogResult = false;
        } 
        #endregion
    }
}
