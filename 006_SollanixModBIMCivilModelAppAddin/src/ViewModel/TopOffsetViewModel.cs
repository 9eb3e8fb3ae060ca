/*
 * Holds the text entered for a wall top offset in the batch wall height change dialog and notifies
 * bindings when it changes.
 */
using Autodesk.Revit.DB;
using DevExpress.Xpf.Core;
using System;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    /// <summary>
    /// 改墙高视图模型
    /// </summary>
    public class TopOffsetViewModel : BaseBatchChangesViewModel
    {
        private string topOffsetData;

        public string TopOffsetData
        {
            get => topOffsetData;
            set
            {
                // Ordinal comparison: only an exact textual change raises a notification.
                if (String.Equals(topOffsetData, value, StringComparison.Ordinal) )
                {
                    return;
                }
                topOffsetData = value;
                RaisePropertyChanged("TopOffsetData");
            }
        }
    }
}
