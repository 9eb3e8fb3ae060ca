/*
 * Holds three pile cap values (bottom offset, height and top offset) as bindable text. It calls
 * MessageBusRegister when constructed. Each setter raises a property-changed notification only
 * when the new text differs from the stored text.
 */
using System;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public class PileCapParamSettingViewModel : BaseBatchChangesViewModel
    {
        #region fields

        /// <summary>
        /// Backing fields stay null until first set, and they hold raw strings rather than parsed
        /// numbers, so validation and conversion happen elsewhere.
        /// </summary>
        private string _bottomOffsetData;
        private string _heigh;
        private string _topOffsetData;

        #endregion

        #region constructors

        public PileCapParamSettingViewModel()
        {
            MessageBusRegister();
        }

        #endregion

        #region properties

        public string BottomOffsetData
        {
            get => _bottomOffsetData;
            set
            {
                // The ordinal comparison counts a change of case, such as "1.5M" to "1.5m", as new
                // and raises a notification, while two nulls compare equal and raise nothing.
                if (String.Equals(_bottomOffsetData, value, StringComparison.Ordinal))
                {
                    return;
                }
                _bottomOffsetData = value;
                RaisePropertyChanged(nameof(BottomOffsetData));
            }
        }

        public string Heigh
        {
            get => _heigh;
            set
            {
                if (String.Equals(_heigh, value, StringComparison.Ordinal))
                {
                    return;
                }
                _heigh = value;
                RaisePropertyChanged(nameof(Heigh));
            }
        }

        public string TopOffsetData
        {
            get => _topOffsetData;
            set
            {
                if (String.Equals(_topOffsetData, value, StringComparison.Ordinal))
                {
                    return;
                }
                _topOffsetData = value;
                RaisePropertyChanged(nameof(TopOffsetData));
            }
        }

        #endregion
    }
}
