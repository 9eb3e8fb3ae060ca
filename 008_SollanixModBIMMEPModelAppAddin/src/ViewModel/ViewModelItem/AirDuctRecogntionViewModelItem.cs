/*
 * Holds the user-editable settings of one air duct recognition entry: two selected type names and
 * three whole-number offsets. Each setter stores the new value and raises a change notification
 * only when the value differs, so bound views are not refreshed for repeated assignments. The
 * IDGenerator goes unchanged to the base class.
 */
using System;
using btFy13pd5uf4WC4h18;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem
{
    public class AirDuctRecogntionViewModelItem : RecognitionBaseViewModelItem
    {
        #region Private Members

        /// <summary>
        /// Compared ordinally in the setter, so a change of letter case alone counts as a new value
        /// and raises a notification.
        /// </summary>
        private string _selectFamilyType;
        private string _selectPipeLineType;

        /// <summary>
        /// The three offsets are ints, so they hold whole numbers only, and assigning the current
        /// value is ignored.
        /// </summary>
        private int _bottomOffset;
        private int _topOffset;
        private int _offset;

        #endregion

        #region Public Members


        public string SelectFamilyType
        {
            get => _selectFamilyType;
            set
            {
                if (string.Equals(_selectFamilyType, value, StringComparison.Ordinal))
                {
                    return;
                }

                _selectFamilyType = value;
                // The key number matches the one used for SelectFamilyType in
                // PipeLineRecognitionViewModelItem.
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

        public int BottomOffset
        {
            get => _bottomOffset;
            set
            {
                if (_bottomOffset == value)
                {
                    return;
                }

                _bottomOffset = value;
                RaisePropertyChanged(kgbOBx7BanbFa22Hp9.ol99ukmDA(11228));
            }
        }

        public int TopOffset
        {
            get => _topOffset;
            set
            {
                if (_topOffset == value)
                {
                    return;
                }

                _topOffset = value;
                RaisePropertyChanged(kgbOBx7BanbFa22Hp9.ol99ukmDA(11256));
            }
        }

        public int Offset
        {
            get => _offset;
            set
            {
                if (_offset == value)
                {
                    return;
                }

                _offset = value;
                // Uses key 8150, the same as Offset in BridgeFrameRecogntionViewModelItem, while
                // the other two offsets here use their own keys.
                RaisePropertyChanged(kgbOBx7BanbFa22Hp9.ol99ukmDA(8150));
            }
        }

        /// <summary>
        /// Adds no setup of its own, so every field starts at null or zero until the view or a
        /// caller assigns it.
        /// </summary>
        public AirDuctRecogntionViewModelItem(IDGenerator idGenerator) : base(idGenerator)
        {
        }

        #endregion
    }
}
