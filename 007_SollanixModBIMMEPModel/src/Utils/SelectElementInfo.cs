/*
 * Holds a picked element with a point and, when available, the Reference it was picked through,
 * all as public fields that stay writable after construction.
 */
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.MEPModel.Utils
{
    public class SelectElementInfo
    {
        public Element _element;
        public XYZ _point;
        public Reference _reference;
        
        /// <summary>
        /// This overload leaves _reference null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectElementInfo(Element element, XYZ xyz)
        {
            _element = element;
            _point = xyz;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectElementInfo(Element element, Reference reference, XYZ xyz)
        {
            _element = element;
            _reference = reference;
            _point = xyz;
        }
    }
}
