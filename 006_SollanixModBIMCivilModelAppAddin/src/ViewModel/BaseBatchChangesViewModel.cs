/*
 * Holds four text fields bound to a batch-edit dialog: text to find, replacement text, prefix and
 * suffix. Each setter raises a change notification only when the text actually changes. The two
 * commands end the dialog by setting the window's DialogResult to false for Cancel and true for
 * OK. No renaming or replacing is done in this class; it only stores the entered text.
 */
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using System;
using System.Windows;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    public class BaseBatchChangesViewModel : DevBaseViewModel
    {
        private string originalData;
        /// <summary>
        /// 要替换的字符编辑
        /// </summary>
        public string OriginalData
        {
            get { return originalData; }
            set
            {
                // The static string.Equals compares ordinally and handles null. Null to null
                // raises nothing, while a change only in letter case does raise a notification.
                if (string.Equals(originalData, value))
                {
                    return;
                }
                originalData = value;
                RaisePropertyChanged("OriginalData");
            }
        }

        private string postfixData;
        /// <summary>
        /// 后缀
        /// </summary>
        public string PostfixData
        {
            get { return postfixData; }
            set
            {
                if (string.Equals(postfixData, value))
                {
                    return;
                }

                postfixData = value;
                RaisePropertyChanged("PostfixData");
            }
        }

        private string prefixData;
        /// <summary>
        /// 前缀
        /// </summary>
        public string PrefixData
        {
            get { return prefixData; }
            set
            {
                if (string.Equals(prefixData, value))
                {
                    return;
                }
                prefixData = value;
                RaisePropertyChanged("PrefixData");
            }
        }

        private string replaceData;
        /// <summary>
        /// 要替换的字符编辑
        /// </summary>
        public string ReplaceData
        {
            get { return replaceData; }
            set
            {
                if (string.Equals(replaceData, value))
                {
                    return;
                }

                replaceData = value;
                RaisePropertyChanged("ReplaceData");
            }
        }
        [Command]
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="param"></param>
        public void Cancel(object param)
        {
            // A parameter that is not a Window is ignored, and the dialog stays open.
            Window window = param as Window;

            if (window == null)
            {
                return;
            }

            // In WPF, setting DialogResult closes a window shown with ShowDialog. On a window not
            // shown as a dialog, it throws.
            window.DialogResult = false;
        }

        [Command]
        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="param"></param>
        public void OkBtn(object param)
        {
            Window window = param as Window;

            if (window == null)
            {
                return;
            }

            // True tells the caller of ShowDialog that the entered text should be applied.
            window.DialogResult = true;
        }
    }
}
