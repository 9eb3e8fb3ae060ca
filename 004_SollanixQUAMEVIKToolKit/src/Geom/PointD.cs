namespace Sollanix.QUAMEVIK.ToolKit.Geom
{
    /// <summary>
    /// 二维点
    /// </summary>
    public struct PointD
    {
        public double X;
        public double Y;

        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
