/*
 * Holds four string properties and two commands for a modal dialog. Each setter returns early when
 * the new value matches the old by ordinal comparison, so change notification fires only on a real
 * change. OkBtn and Cancel set DialogResult on the Window passed as the command parameter, which
 * closes a window opened with ShowDialog and makes ShowDialog return that value.
 */
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using System;
using System.Windows;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class BaseBatchChangesViewModel : DevBaseViewModel
    {
        private string prefixData;
        public string PrefixData
        {
            get => prefixData;
            set
            {
                // Ordinal comparison means a case-only edit still counts as a change, while two
                // nulls count as equal and raise nothing.
                if (string.Equals(prefixData, value, StringComparison.Ordinal))
                    return;

                prefixData = value;
                RaisePropertyChanged(nameof(PrefixData));
            }
        }

        private string postfixData;
        public string PostfixData
        {
            get => postfixData;
            set
            {
                if (string.Equals(postfixData, value, StringComparison.Ordinal))
                    return;
                postfixData = value;
                RaisePropertyChanged(nameof(PostfixData));
            }
        }

        private string originalData;
        public string OriginalData
        {
            get => originalData;
            set
            {
                if (string.Equals(originalData, value, StringComparison.Ordinal))
                    return;
                originalData = value;
                RaisePropertyChanged(nameof(OriginalData));
            }
        }

        private string replaceData;
        public string ReplaceData
        {
            get => replaceData;
            set
            {
                if (string.Equals(replaceData, value, StringComparison.Ordinal))
                    return;
                replaceData = value;
                RaisePropertyChanged(nameof(ReplaceData));
            }
        }

        /// <summary>
        /// The command parameter is expected to be the dialog window itself; any other object, or
        /// null, makes the command do nothing.
        /// </summary>
        [DevExpress.Mvvm.DataAnnotations.Command()]
        public void OkBtn(object param)
        {
            Window win = param as Window;
            if (win == null)
                return;
            // In WPF this closes a window shown with ShowDialog and returns true to the caller; on
            // a window not shown as a dialog, setting DialogResult throws
            // InvalidOperationException.
            win.DialogResult = true;
        }

        [DevExpress.Mvvm.DataAnnotations.Command()]
        public void Cancel(object param)
        {
            Window win = param as Window;
            if (win == null)
                return;
            // ShowDialog then returns false, and the caller's dialogResult == true checks skip
            // their updates.
            win.DialogResult = false;
        }
    }
}
