/*
 * Holds one pipe line recognition entry: the selected family and pipe line type names plus a
 * whole-number horizontal offset. Each setter writes its backing field and then raises a change
 * notification, and skips both steps when the new value equals the old one. The IDGenerator goes
 * unchanged to the base class.
 */
using System;
using btFy13pd5uf4WC4h18;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem
{
    public class PipeLineRecognitionViewModelItem : RecognitionBaseViewModelItem
    {
        #region Private Members

        private string _selectFamilyType;
        private string _selectPipeLineType;

        private int _horizontalPipeOffset;
        #endregion

        #region Public Members


        public string SelectFamilyType
        {
            get => _selectFamilyType;
            set
            {
                // Ordinal comparison, so only an exact, case-sensitive match suppresses the
                // notification, and two nulls count as equal.
                if (string.Equals(_selectFamilyType, value, StringComparison.Ordinal))
                {
                    return;
                }

                _selectFamilyType = value;
                RaisePropertyChanged(kgbOBx7BanbFa22Hp9.ol99ukmDA(11152));
            }
        }

        public string SelectPipeLineType
        {
            get => _selectPipeLineType;
            set
            {
                if (string.Equals(_selectPipeLineType, value, StringComparison.Ordinal))
                {
                    return;
                }

                _selectPipeLineType = value;
                RaisePropertyChanged(kgbOBx7BanbFa22Hp9.ol99ukmDA(11188));
            }
        }

        public int HorizontalPipeOffset
        {
            get => _horizontalPipeOffset;
            set
            {
                if (_horizontalPipeOffset == value)
                {
                    return;
                }

                _horizontalPipeOffset = value;
                // The field is written before notifying, so handlers that read the property see
                // the new offset.
                RaisePropertyChanged(kgbOBx7BanbFa22Hp9.ol99ukmDA(11278));
            }
        }

        public PipeLineRecognitionViewModelItem(IDGenerator idGenerator) : base(idGenerator)
        {
        }

        #endregion
    }
}
