/*
 * Column-sheet recognition command: the shared CAD sheet base command gets its view model from
 * this override, which builds a CadColumnSheetDistinguishViewModel on the given UIApplication.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.Command
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CADColumnSheetDistinguishCommand : CADSheetDistinguishBaseCommand
    {
        protected override CADSheetDistinguishViewBase GetDistinguishView(UIApplication uiApp)
        {
            return new CadColumnSheetDistinguishViewModel(uiApp);
        }
    }
}
