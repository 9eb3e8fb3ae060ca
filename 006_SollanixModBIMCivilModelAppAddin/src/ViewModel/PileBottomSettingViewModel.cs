/*
 * Holds three pile-bottom values as text for binding, on top of BaseBatchChangesViewModel. Each
 * setter ignores an identical string; otherwise it stores the new value and raises
 * PropertyChanged.
 */
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;
using System;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public class PileBottomSettingViewModel : BaseBatchChangesViewModel
    {
        /// <summary>
        /// Values stay as raw text here; nothing in this class parses or checks them.
        /// </summary>
        private string upHeighBottom;
        private string depthBottom;
        private string topOffsetBottom;

        public string UpHeighBottom
        {
            get => upHeighBottom;
            set
            {
                // Ordinal comparison means any change in case or spacing counts as a new value and
                // notifies the view.
                if (string.Equals(upHeighBottom, value, StringComparison.Ordinal))
                {
                    return;
                }
                upHeighBottom = value;
                RaisePropertyChanged("UpHeighBottom");
            }
        }
        public string DepthBottom
        {
            get => depthBottom;
            set
            {
                if (string.Equals(depthBottom, value, StringComparison.Ordinal))
                {
                    return;
                }
                depthBottom = value;
                RaisePropertyChanged("DepthBottom");
            }
        }
        public string TopOffsetBottom
        {
            get => topOffsetBottom;
            set
            {
                if (string.Equals(topOffsetBottom, value, StringComparison.Ordinal))
                {
                    return;
                }
                topOffsetBottom = value;
                RaisePropertyChanged("TopOffsetBottom");
            }
        }
    }
}
