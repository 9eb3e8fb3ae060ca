/*
 * Backs a WPF dialog for batch changes to spray pipes. It offers choices of spray system type,
 * pipe family type and up and down spread types, along with three integer offsets and two
 * visibility flags. The constructor fills the lists from the caller, picks default selections and
 * derives the spread offsets from one base offset. Each setter raises a change notification only
 * when the value really changes. The OK and Cancel commands set the window's DialogResult, so the
 * code that opened the dialog reads the chosen values from the properties after it closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.ModBIM.MEPModel.AppAddin.Helper;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class JdSprayBatchChangesViewModel : DevBaseViewModel
    {
        private bool downSpreadIsVisible;
        private int downSpreadOffset;
        private List<string> pipeFamilyTypeList;
        private string selectDownSpreadType;
        private string selectPipeFamilyType;
        private string selectSpraySystemType;
        private string selectUpSpreadType;
        private int sprayPipeOffset;
        private List<string> spraySystemTypeList;
        private List<string> spreadTypeList;
        private bool upSpreadIsVisible;
        private int upSpreadOffset;

        /// <summary>
        /// sysList must be non-null and non-empty, because its first entry becomes the default
        /// system selection; the other two lists are handed to CadRecognitionHelper to pick
        /// defaults.
        /// </summary>
        public JdSprayBatchChangesViewModel(
            List<string> sysList,
            List<string> pipeTypeList,
            List<string> spreadList,
            bool upSpreadVisible,
            bool downSpreadVisible,
            int offset
        )
        {
            // The lists are assigned before the selections, because the selection defaults below
            // are read from these properties.
            SpraySystemTypeList = sysList;
            PipeFamilyTypeList = pipeTypeList;
            SpreadTypeList = spreadList;
            UpSpreadIsVisible = upSpreadVisible;
            DownSpreadIsVisible = downSpreadVisible;

            // An empty sysList makes this index throw ArgumentOutOfRangeException, so the dialog
            // cannot be built without at least one system type.
            SelectSpraySystemType = SpraySystemTypeList[0];
            SelectPipeFamilyType = CadRecognitionHelper.NeedPipeLineType(PipeFamilyTypeList);
            SelectUpSpreadType = CadRecognitionHelper.NeedUpSpreadType(SpreadTypeList);
            SelectDownSpreadType = CadRecognitionHelper.NeedDownSpreadType(SpreadTypeList);

            SprayPipeOffset = offset;
            // The spread offsets sit 500 above and 500 below the pipe offset; for example, offset
            // 3000 gives SprayPipeOffset 3000, UpSpreadOffset 3500 and DownSpreadOffset 2500, and
            // each can then be edited on its own.
            UpSpreadOffset = offset + 500;
            DownSpreadOffset = offset - 500;
        }

        public bool DownSpreadIsVisible
        {
            get => downSpreadIsVisible;
            set
            {
                // An unchanged value returns early, so bindings are not told about changes that
                // did not happen; the other setters follow the same pattern.
                if (downSpreadIsVisible == value)
                {
                    return;
                }

                downSpreadIsVisible = value;
                RaisePropertyChanged(nameof(DownSpreadIsVisible));
            }
        }

        public int DownSpreadOffset
        {
            get => downSpreadOffset;
            set
            {
                if (downSpreadOffset == value)
                {
                    return;
                }

                downSpreadOffset = value;
                RaisePropertyChanged(nameof(DownSpreadOffset));
            }
        }

        public List<string> PipeFamilyTypeList
        {
            get => pipeFamilyTypeList;
            set
            {
                // Lists are compared by reference, so assigning a new list with identical contents
                // still replaces the list and notifies the bindings.
                if (pipeFamilyTypeList == value)
                {
                    return;
                }

                pipeFamilyTypeList = value;
                RaisePropertyChanged(nameof(PipeFamilyTypeList));
            }
        }

        public string SelectDownSpreadType
        {
            // Unlike most properties here, this value is kept in the inherited
            // GetProperty/SetProperty storage rather than in a field of this class.
            get => GetProperty(() => SelectDownSpreadType);
            set
            {
                // Ordinal comparison is case-sensitive and culture-independent, so type names that
                // differ only in case count as different selections.
                if (string.Equals(SelectDownSpreadType, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(() => SelectDownSpreadType, value);
                RaisePropertyChanged(nameof(SelectDownSpreadType));
            }
        }

        public string SelectPipeFamilyType
        {
            get => selectPipeFamilyType;
            set
            {
                if (string.Equals(selectPipeFamilyType, value, StringComparison.Ordinal))
                {
                    return;
                }

                selectPipeFamilyType = value;
                RaisePropertyChanged(nameof(SelectPipeFamilyType));
            }
        }

        public string SelectSpraySystemType
        {
            get => selectSpraySystemType;
            set
            {
                if (string.Equals(selectSpraySystemType, value, StringComparison.Ordinal))
                {
                    return;
                }

                selectSpraySystemType = value;
                RaisePropertyChanged(nameof(SelectSpraySystemType));
            }
        }

        public string SelectUpSpreadType
        {
            get => GetProperty(() => SelectUpSpreadType);
            set
            {
                if (string.Equals(SelectUpSpreadType, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(() => SelectUpSpreadType, value);
                RaisePropertyChanged(nameof(SelectUpSpreadType));
            }
        }

        public int SprayPipeOffset
        {
            get => sprayPipeOffset;
            set
            {
                if (sprayPipeOffset == value)
                {
                    return;
                }

                sprayPipeOffset = value;
                RaisePropertyChanged(nameof(SprayPipeOffset));
            }
        }

        public List<string> SpraySystemTypeList
        {
            get => spraySystemTypeList;
            set
            {
                if (spraySystemTypeList == value)
                {
                    return;
                }

                spraySystemTypeList = value;
                RaisePropertyChanged(nameof(SpraySystemTypeList));
            }
        }

        public List<string> SpreadTypeList
        {
            get => spreadTypeList;
            set
            {
                if (spreadTypeList == value)
                {
                    return;
                }

                spreadTypeList = value;
                RaisePropertyChanged(nameof(SpreadTypeList));
            }
        }

        public bool UpSpreadIsVisible
        {
            get => upSpreadIsVisible;
            set
            {
                if (upSpreadIsVisible == value)
                {
                    return;
                }

                upSpreadIsVisible = value;
                RaisePropertyChanged(nameof(UpSpreadIsVisible));
            }
        }

        public int UpSpreadOffset
        {
            get => upSpreadOffset;
            set
            {
                if (upSpreadOffset == value)
                {
                    return;
                }

                upSpreadOffset = value;
                RaisePropertyChanged(nameof(UpSpreadOffset));
            }
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void CancelBtnClick(object param)
        {
            // A command parameter that is not a Window is ignored, and the dialog stays open.
            if (!(param is Window window))
            {
                return;
            }

            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return false.
            window.DialogResult = false;
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void OkBtnClick(object param)
        {
            if (!(param is Window window))
            {
                return;
            }

            // ShowDialog returns true, which tells the caller to use the selections and offsets
            // held in this view model.
            window.DialogResult = true;
        }
    }
}
