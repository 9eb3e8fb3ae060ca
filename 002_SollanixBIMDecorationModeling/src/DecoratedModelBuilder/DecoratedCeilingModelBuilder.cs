/*
 * Ceiling variant of the floor builder: after base initialisation succeeds, it also raises the
 * offset vector by the bottom thickness, and it reads bottom offsets in metres.
 */
using Autodesk.Revit.DB;
using Sollanix.BIM.Decoration.Modeling.ViewModel.ViewModelItem;
using Sollanix.QUAMEVIK.ToolKit.Revit;
using Sollanix.QUAMEVIK.ToolKit.Utils.Geometry;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;

namespace Sollanix.BIM.Decoration.Modeling.DecoratedModelBuilder
{
    public class DecoratedCeilingModelBuilder : DecoratedFloorModelBuilder
    {
        public override void BuildModel(object[] paramArray)
        {
            base.BuildModel(paramArray);
        }

        protected override bool InitParams(object[] paramArray)
        {
            bool bResult = base.InitParams(paramArray);
            if (bResult)
            {
                btmOffsetXYZ = new XYZ(0, 0, btmOffset + btmThickness);
            }
            return bResult;
        }

        /// <summary>
        /// Divides by 0.3048 metres per foot, so 2.7 becomes about 8.86 feet.
        /// </summary>
        protected override double GetBottomOffset(double paramValue)
        {
            return paramValue / 0.3048;
        }
    }
}
