/*
 * Holds a single bindable string, TopOffsetData, and raises a change notification only when a new
 * value differs under ordinal string comparison.
 */
using System;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class TopOffsetViewModel : BaseBatchChangesViewModel
    {

        private string _topOffsetData;
        public string TopOffsetData
        {
            get { return _topOffsetData; }
            set
            {

                if (string.Equals(_topOffsetData, value))
                {
                    return;
                }
                _topOffsetData = value;
                RaisePropertyChanged(() => TopOffsetData);
            }

        }

    }
}
