using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Sollanix.BIM.Decoration.Modeling.DataManager;
using Sollanix.BIM.Decoration.Modeling.Modeling;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    /// <summary>
    /// View model for vertical finishes laid along drawn model lines and arcs, on the side of the
    /// picked point; only vertical techniques apply.
    /// </summary>
    public class VerticalProcessViewModel : ProcessBaseViewModel
    {
        public VerticalProcessViewModel(UIApplication uiApplication, Document document,
            List<TechnologyDepot> technologyDepotList, List<Element> createPathElemList, XYZ dirPoint) : base(uiApplication, document, technologyDepotList, createPathElemList, dirPoint)
        {
        }

        protected override bool GetIsVerticalTechnology()
        {
            return true;
        }

        protected override void Modeling()
        {
            List<Curve> pathCurves = pathElementList.OfType<CurveElement>().Select(line => line.GeometryCurve).ToList();
            TechnologyModeling.CreateByVerticalPath(uiApp, pathCurves, BaseLevel, TopLevel, TechnologyItemList, modelingDirectPoint);
        }
    }
}
