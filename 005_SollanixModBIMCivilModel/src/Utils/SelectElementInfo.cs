/*
 * Holds a picked element together with the point where it was picked and, when given, its
 * Reference. The fields are public and can be reassigned after construction.
 */
using System.Runtime.CompilerServices;
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.Utils
{
    #region// ±âº»

    public class SelectElementInfo
    {
        public Element _element;

        public Reference _reference;

        public XYZ _point;

        /// <summary>
        /// This constructor leaves _reference null, so callers must check it before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectElementInfo(Element element, XYZ point)
        {
            this._element = element;
            this._point = point;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SelectElementInfo(Element element, Reference reference, XYZ point)
        {
            this._element = element;
            this._reference = reference;
            this._point = point;
        }
    }

    #endregion // ±âº»
}
