/*
 * Pairs a Revit element with public change flags for callers to read and set.
 */
namespace Sollanix.ModBIM.CivilModel.Utils
{
    public class MepcurveIsChange
    {

        public bool _bIsChange;
        /// <summary>
        /// Starts false; the constructor leaves it unset.
        /// </summary>
        public bool _bIsNeedChange;
        public Autodesk.Revit.DB.Element _ele;

        public MepcurveIsChange(Autodesk.Revit.DB.Element element, bool bIsChange)
        {
            this._ele = element;
            this._bIsChange = bIsChange;
        }


    }
}
