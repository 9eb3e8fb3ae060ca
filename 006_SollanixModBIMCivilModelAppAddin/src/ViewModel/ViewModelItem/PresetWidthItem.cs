/*
 * Holds a single preset width for following walls, which its Range attribute declares valid from
 * 50 to 1000000. The setter stores any value as given and raises no change notification.
 */
using System;
using System.ComponentModel.DataAnnotations;

using DevExpress.Mvvm;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{   
    public class PresetWidthItem
    {
        #region Init

        public PresetWidthItem(int width)
        {
            // The constructor goes through the setter, which does not enforce the range.
            this.PresetWidth = width;
        }

        #endregion

        #region Properties

        private int presetWidth;
        /// <summary>
        /// 预设跟随墙宽度
        /// </summary>
        [Range(typeof(int), "50", "1000000", ErrorMessage = "请输入[50, 1000000]之间的整数")]
        public int PresetWidth
        {
            get { return this.presetWidth; }
            set
            {
                // The Range attribute is metadata only, so out-of-range values are reported only
                // where a validator reads it.
                this.presetWidth = value;
            }
        }

        #endregion
    }
}
