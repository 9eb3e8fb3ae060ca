namespace Sollanix.ModBIM.CivilModel.Utils.Geometry
{
    public class GeomUtilTool<T>
    {
        /// <summary>
        /// The arguments are passed by value, so the caller's variables are never exchanged.
        /// </summary>
        public static void Swap(T first, T second)
        {
            var temp = first;
            first = second;
            second = temp;
        }
    }
}
