namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class GeomUtilTool<T>
    {
        /// <summary>
        /// The arguments are passed by reference, so the caller's variables are exchanged.
        /// </summary>
        public static void Swap(ref T first, ref T second)
        {
            var temp = first;
            first = second;
            second = temp;
        }
    }
}
