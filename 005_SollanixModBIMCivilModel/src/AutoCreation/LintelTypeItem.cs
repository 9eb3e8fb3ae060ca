/*
 * Holds one row of the lintel table: an integer hole-width range with the lintel width text and
 * lintel height used for holes in that range. GetLintelHeightByHoleWidth matches a hole against
 * MinHoleWidth and MaxHoleWidth. Only HoleWidth goes through the ViewModelBase SetProperty; the
 * other setters write their fields directly.
 */
namespace Sollanix.ModBIM.CivilModel.AutoCreation
{
    using System.Runtime.CompilerServices;
    using DevExpress.Mvvm;

    public class LintelTypeItem : ViewModelBase
    {
        private int _lintelHeight;
        private string _lintelWidth;
        private int _maxHoleWidth;
        private int _minHoleWidth;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LintelTypeItem()
        {
        }

        /// <summary>
        /// Built from the two bounds on every read, so 900 and 1200 read as "900~1200".
        /// </summary>
        public string HoleWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.MinHoleWidth + "~" + this.MaxHoleWidth; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.SetProperty(() => this.HoleWidth, value); }
        }

        public int LintelHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._lintelHeight; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._lintelHeight = value; }
        }

        /// <summary>
        /// Text rather than a number because it can hold the marker string that
        /// GetLintelHeightByHoleWidth turns into -1.
        /// </summary>
        public string LintelWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._lintelWidth; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._lintelWidth = value; }
        }

        /// <summary>
        /// Exclusive upper bound when matching a hole width.
        /// </summary>
        public int MaxHoleWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._maxHoleWidth; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._maxHoleWidth = value; }
        }

        /// <summary>
        /// Inclusive lower bound, with 0.001 of slack, when matching a hole width.
        /// </summary>
        public int MinHoleWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this._minHoleWidth; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._minHoleWidth = value; }
        }
    }
}
