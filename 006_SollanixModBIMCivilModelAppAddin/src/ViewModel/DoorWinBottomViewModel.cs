/*
 * Adds door-bottom and window-sill height text to the batch-change view model it inherits from.
 * The values stay strings; DoorWindowRecognitionViewModel parses them as integers and ignores
 * blank or non-integer text.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    using System;

    public class DoorWinBottomViewModel : BaseBatchChangesViewModel
    {
        private string doorBtmHeight;
        private string windowSillHeight;

        public string DoorBtmHeight
        {
            get
            {
                return this.doorBtmHeight;
            }

            set
            {
                // Ordinal comparison, so notification fires only when the text changes; two nulls
                // count as equal.
                if (string.Equals(this.doorBtmHeight, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.doorBtmHeight = value;
                this.RaisePropertyChanged("DoorBtmHeight");
            }
        }

        public string WindowSillHeight
        {
            get
            {
                return this.windowSillHeight;
            }

            set
            {
                if (string.Equals(this.windowSillHeight, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.windowSillHeight = value;
                this.RaisePropertyChanged("WindowSillHeight");
            }
        }
    }
}
