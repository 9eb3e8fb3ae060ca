/*
 * Holds the two integer settings for recognizing piles, an upper elevation exposed as UpHeigh and
 * a depth. Each raises a change notification under its own property name, and only when the value
 * actually changes.
 */
using DevExpress.Mvvm;

using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{   
    /// <summary>
    /// 桩识别ViewModelItem
    /// </summary>
    public class PileRecognitionViewModelItem : RecognitionBaseViewModelItem
    {        
        #region Init

        /// <summary>
        /// The constructor only passes the ID generator to the base class; both values start at 0.
        /// </summary>
        public PileRecognitionViewModelItem(IDGenerator idGenerator) : base(idGenerator)
        {
        }

        #endregion

        #region Properties

        private int upHeight;
        /// <summary> 上部标高</summary>
        public int UpHeigh
        {
            get { return this.upHeight; }
            set
            {
                if (this.upHeight == value)
                { return; }
                this.upHeight = value;
                // The notification uses the property name UpHeigh, so bindings must use that
                // spelling.
                RaisePropertyChanged("UpHeigh");
            }
        }

        private int depth;
        /// <summary> 下部标高</summary>
        public int Depth
        {
            get { return this.depth; }
            set
            {
                if (this.depth == value)
                { return; }
                this.depth = value;
                RaisePropertyChanged("Depth");
            }
        }
        #endregion
    }
}
