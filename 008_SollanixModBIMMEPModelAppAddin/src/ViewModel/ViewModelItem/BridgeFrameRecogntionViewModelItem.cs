/*
 * Holds one bridge frame recognition entry: a frame type name and a whole-number offset. Each
 * notifies bound views only when its value changes, and the IDGenerator is passed straight to the
 * base class.
 */
using System;
using btFy13pd5uf4WC4h18;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem
{
    public class BridgeFrameRecogntionViewModelItem: RecognitionBaseViewModelItem
    {
        #region Private Members

        private string _bridgeFrameType;
        private int _offset;

        #endregion

        #region Public Members


        public string BridgeFrameType
        {
            get => _bridgeFrameType;
            set
            {
                // Ordinal, case-sensitive comparison, so "Type A" replacing "type a" still raises
                // a notification, while two nulls count as equal.
                if (string.Equals(_bridgeFrameType, value, StringComparison.Ordinal))
                {
                    return;
                }

                _bridgeFrameType = value;
                RaisePropertyChanged(kgbOBx7BanbFa22Hp9.ol99ukmDA(8166));
            }
        }

        public int Offset
        {
            get => _offset;
            set
            {
                // Reassigning the current offset returns early, so no notification fires.
                if (_offset == value)
                {
                    return;
                }

                _offset = value;
                RaisePropertyChanged(kgbOBx7BanbFa22Hp9.ol99ukmDA(8150));
            }
        }

        public BridgeFrameRecogntionViewModelItem(IDGenerator idGenerator) : base(idGenerator)
        {
        }

        #endregion
    }
}
