/*
 * Holds the dialog's original and new size text, next to the name and top-offset fields not
 * declared here, and BatchChanges reads them after the dialog closes. Each setter returns early on
 * an equal value, so change notices are raised only for a real change.
 */
using System;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    /// <summary>
    /// 梁"容器窗体的上下文"对应的ViewModel, 包括顶部距离修改
    /// </summary>
    public class BeamTopOffsetViewModel : TopOffsetViewModel
    {
        private string newSize;
        public string NewSize
        {
            get { return newSize; }
            set
            {
                if (string.Equals(newSize, value))
                {
                    return;
                }
                newSize = value;
                RaisePropertyChanged("NewSize");
            }
        }
        private string originalSize;
        public string OriginalSize
        {
            get { return originalSize; }
            set
            {
                if (string.Equals(originalSize, value))
                {
                    return;
                }
                originalSize = value;
                RaisePropertyChanged("OriginalSize");
            }
        }
    }
}
