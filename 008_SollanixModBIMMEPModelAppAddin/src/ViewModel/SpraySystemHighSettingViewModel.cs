/*
 * Backs the advanced-settings dialog for sprinkler system recognition. The constructor copies
 * eight values from a SpraySystemSettingViewModel, and the edits then stay on this object; nothing
 * here writes them back to the source. Each setter raises a change notification only when the
 * value actually changes, so bound controls are not refreshed for a no-op assignment. The
 * diameter-enable flag is computed from the main-pipe-only flag, so the setter of that flag
 * notifies both names. The two commands close the dialog with a result of true or false.
 */
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using System.Windows;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    /// <summary>
    /// 喷淋系统识别的高级设置弹窗的VM
    /// </summary>
    public class SpraySystemHighSettingViewModel : DevBaseViewModel
    {
        /// <summary>
        /// The source view model must be non-null. Copying through the property setters raises
        /// notifications, but no view is bound yet while the constructor runs.
        /// </summary>
        public SpraySystemHighSettingViewModel(SpraySystemSettingViewModel vmSettingViewModel)
        {
            MainPipeMaxMergeLen = vmSettingViewModel.MainPipeMaxMergeLen;
            MaxMergeLen = vmSettingViewModel.MaxMergeLen;
            VerPipeDiameter = vmSettingViewModel.VerPipeDiameter;
            PipeSepLength = vmSettingViewModel.PipeSepLength;
            FittingDistance = vmSettingViewModel.FittingDistance;

            // Assigning this property also raises the notification for IsMainSprPipeDiamEnable, so
            // the enabled state shown in the dialog starts out consistent with the copied flag.
            IsOnlyMainSprPipe = vmSettingViewModel.IsOnlyMainSprPipe;
            MainPipeDiameter = vmSettingViewModel.MainPipeDiameter;
            SpreadDiameter = vmSettingViewModel.SpreadDiameter;
        }
        /// <summary>
        /// 撒水管件间距（单位：mm）
        /// </summary>
        private int _FittingDistance;
        public int FittingDistance
        {
            get => _FittingDistance;
            set
            {
                // The equality guard skips redundant notifications; the same pattern repeats in
                // every int and bool setter in this class.
                if (_FittingDistance == value)
                    return;
                _FittingDistance = value;
                RaisePropertyChanged("FittingDistance");
            }
        }
        /// <summary>
        /// 主撒水管直径是否可以修改
        /// </summary>
        public bool IsMainSprPipeDiamEnable
        {
            // This property has no backing field, so it can only change when IsOnlyMainSprPipe
            // changes. When main-pipe-only recognition is on, the main pipe diameter is read-only.
            get => !IsOnlyMainSprPipe;
        }
        /// <summary>
        /// 仅需识别干管（不识别支管）
        /// </summary>
        private bool _IsOnlyMainSprPipe;
        public bool IsOnlyMainSprPipe
        {
            get => _IsOnlyMainSprPipe;
            set
            {
                if (_IsOnlyMainSprPipe == value)
                    return;
                _IsOnlyMainSprPipe = value;
                RaisePropertyChanged("IsOnlyMainSprPipe");
                // The derived property has to be raised here by name. Without this line the
                // binding on IsMainSprPipeDiamEnable would keep its old value.
                RaisePropertyChanged("IsMainSprPipeDiamEnable");
            }
        }
        /// <summary>
        /// 主管直径（单位mm）
        /// </summary>
        private int _MainPipeDiameter;
        public int MainPipeDiameter
        {
            get => _MainPipeDiameter;
            set
            {
                if (_MainPipeDiameter == value)
                    return;
                _MainPipeDiameter = value;
                RaisePropertyChanged("MainPipeDiameter");
            }
        }
        /// <summary>
        /// 主管可合并线管长度（单位mm）
        /// </summary>
        private int _MainPipeMaxMergeLen;
        public int MainPipeMaxMergeLen
        {
            get => _MainPipeMaxMergeLen;
            set
            {
                if (_MainPipeMaxMergeLen == value)
                    return;
                _MainPipeMaxMergeLen = value;
                RaisePropertyChanged("MainPipeMaxMergeLen");
            }
        }
        /// <summary>
        /// 其他管可合并线管长度（单位mm）
        /// </summary>
        private int _MaxMergeLen;

        public int MaxMergeLen
        {
            get => _MaxMergeLen;
            set
            {
                if (_MaxMergeLen == value)
                    return;
                _MaxMergeLen = value;
                RaisePropertyChanged("MaxMergeLen");
            }
        }
        /// <summary>
        /// 管线间距（单位mm）
        /// </summary>
        private int _PipeSepLength;

        public int PipeSepLength
        {
            get => _PipeSepLength;
            set
            {
                if (_PipeSepLength == value)
                    return;
                _PipeSepLength = value;
                RaisePropertyChanged("PipeSepLength");
            }
        }
        /// <summary>
        /// 撒水最大直径（单位mm）
        /// </summary>
        private int _SpreadDiameter;
        public int SpreadDiameter
        {
            get => _SpreadDiameter;
            set
            {
                if (_SpreadDiameter == value)
                    return;
                _SpreadDiameter = value;
                RaisePropertyChanged("SpreadDiameter");
            }
        }
        /// <summary>
        /// 竖管管径（mm）
        /// </summary>
        private int _VerPipeDiameter;
        public int VerPipeDiameter
        {
            get => _VerPipeDiameter;
            set
            {
                if (_VerPipeDiameter == value)
                    return;
                _VerPipeDiameter = value;
                RaisePropertyChanged("VerPipeDiameter");
            }
        }
        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        /// <param name="param"></param>
        // ReSharper disable once UnusedParameter.Global
        // ReSharper disable once UnusedMember.Global
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void CancelButtonClick(object param)
        {
            // The command receives the window as its parameter and does nothing if anything else
            // is passed. Setting DialogResult on a window opened with ShowDialog closes it and
            // makes ShowDialog return false.
            if (param is Window window)
            {
                window.DialogResult = false;
            }
        }
        /// <summary>
        /// 确定按钮点击事件
        /// </summary>
        /// <param name="param"></param>
        // ReSharper disable once UnusedParameter.Global
        // ReSharper disable once UnusedMember.Global
        [DevExpress.Mvvm.DataAnnotations.Command]
        public void OkButtonClick(object param)
        {
            if (param is Window window)
            {
                // This sets a true result for the caller of ShowDialog, which closes the dialog.
                // WPF throws if DialogResult is set on a window that was not opened with
                // ShowDialog.
                window.DialogResult = true;
            }
        }
    }
}
