/*
 * Parameter class for the bottom-slope cap type; it sets values exactly as PileCapParam_Cap2 does.
 */
using Autodesk.Revit.DB;

namespace Sollanix.ModBIM.CivilModel.AppAddin.PileCapEx
{
    public class PileCapBottomSlopeParam : PileCapParam_Cap2
    {
        public override void SetParamValue(Element element)
        {
            base.SetParamValue(element);
        }
    }
}
