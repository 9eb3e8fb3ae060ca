/*
 * Finds the placement transform of an element's geometry: the Transform of the first
 * GeometryInstance in the given GeometryElement, or null when the geometry holds no instance.
 */
using Autodesk.Revit.DB;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public class TransComm
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Transform GetTransform(GeometryElement geomElem)
        {
            Transform transform = null;
            foreach (GeometryObject item in geomElem)
            {
                GeometryInstance instance = item as GeometryInstance;
                if (instance != null)
                {
                    transform = instance.Transform;
                    break;
                }
            }
            return transform;
        }
    }
}
