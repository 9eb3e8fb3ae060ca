/*
 * Represents one ring-beam row with wall thickness, beam height and beam width. Through
 * IDataErrorInfo it checks that no two rows in a shared collection have the same wall thickness.
 * BaseViewModelItems holds the sibling rows, and the indexer scans them via ValidateWallThickness
 * whenever the WallThickness column is queried. ReflushWallThickness re-raises the WallThickness
 * change so bindings ask for validation again after a sibling changes.
 */
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{
    public class RingBeamViewModelItem : DevBaseViewModel, IDataErrorInfo
    {
        private string error;
        private string wallThicknessError;
        /// <summary>
        /// Sibling rows to compare against. When this item is itself in the collection it matches
        /// its own thickness, which is why a duplicate means a count above one.
        /// </summary>
        private ObservableCollection<RingBeamViewModelItem> baseViewModelItems;
        private int wallThickness;
        private int ringBeamHeigh;
        private string ringBeamWide;

        public string Error
        {
            get
            {
                return error;
            }
            set
            {
                if (string.Equals(error, value, StringComparison.Ordinal))
                    return;
                error = value;
                RaisePropertyChanged("Error");
            }
        }

        public string WallThicknessError
        {
            get
            {
                return wallThicknessError;
            }
            set
            {
                if (string.Equals(wallThicknessError, value, StringComparison.Ordinal))
                    return;
                wallThicknessError = value;
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("WallThicknessError");
            }
        }

        public string this[string columnName]
        {
            get
            {
                //墙厚
                if (columnName == "WallThickness")
                {
                    // Cleared first because ValidateWallThickness writes a message only when it
                    // finds a duplicate, never when the value is fine.
                    WallThicknessError = string.Empty;
                    ValidateWallThickness();
                    return WallThicknessError;
                }
                return string.Empty;
            }
        }

        public ObservableCollection<RingBeamViewModelItem> BaseViewModelItems
        {
            get
            {
                return baseViewModelItems;
            }
            set
            {
                if (baseViewModelItems == value)
                    return;
                baseViewModelItems = value;
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("BaseViewModelItems");
            }
        }

        /// <summary>
        /// 墙厚
        /// </summary>
        public int WallThickness
        {
            get
            {
                return wallThickness;
            }
            set
            {
                if (wallThickness == value)
                    return;
                wallThickness = value;
                RaisePropertyChanged("ViewModelItem");
                RaisePropertyChanged("WallThickness");
            }
        }

        /// <summary>
        /// 圈梁高度
        /// </summary>
        public int RingBeamHeigh
        {
            get
            {
                return ringBeamHeigh;
            }
            set
            {
                if (ringBeamHeigh == value)
                    return;
                ringBeamHeigh = value;
                RaisePropertyChanged("RingBeamHeigh");
            }
        }

        /// <summary>
        /// 圈梁宽度
        /// </summary>
        public string RingBeamWide
        {
            get
            {
                return ringBeamWide;
            }
            set
            {
                if (string.Equals(ringBeamWide, value, StringComparison.Ordinal))
                    return;
                ringBeamWide = value;
                RaisePropertyChanged("RingBeamWide");
            }
        }


        #region ***** M E T H O D S *****

        /// <summary>
        /// 验证墙厚
        /// </summary>
        /// <returns></returns>
        public void ValidateWallThickness()
        {
            int equeterNumber = 0;
            // BaseViewModelItems must be set before the WallThickness column is validated.
            // Example: for rows with thicknesses 200, 200 and 240, an item at 200 counts 2 and
            // gets the message, while the item at 240 counts 1 and keeps an empty error.
            foreach (var item in BaseViewModelItems)
            {
                if (WallThickness == item.WallThickness)
                {
                    equeterNumber++;
                }
            }
            if (equeterNumber > 1)
            {
                WallThicknessError = "墙厚不能相同！";
            }
        }

        /// <summary>
        /// 通知墙厚属性发送更改
        /// </summary>
        public void ReflushWallThickness()
        {
            // Raises the change without a new value so bindings on WallThickness read it again.
            // This re-runs the duplicate check on this row after another row's thickness changed.
            RaisePropertyChanged("WallThickness");
        }

        #endregion
    }
}
