namespace Sollanix.QUAMEVIK.ToolKit.Utils.Geometry
{
    /// <summary>
    /// 三维包围盒
    /// </summary>
    public struct HyBox
    {
        public double MinX { get; set; }
        public double MaxX { get; set; }
        public double MinY { get; set; }
        public double MaxY { get; set; }
        public double MinZ { get; set; }
        public double MaxZ { get; set; }

        /// <summary>
        /// Starts an empty, inverted range, so the first point widened into it sets each bound.
        /// </summary>
        public void Init()
        {
            MinX = MinY = MinZ = double.MaxValue;
            MaxX = MaxY = MaxZ = double.MinValue;
        }
    }
}
