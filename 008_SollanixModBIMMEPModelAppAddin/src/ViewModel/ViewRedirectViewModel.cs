/*
 * Lets the user pick a floor or engineering plan view of the open Revit document and makes it the
 * active view. The constructor fills Planes once from the document, sorted by title, and
 * preselects the first entry. The OK and Cancel commands expect the hosting WPF window as their
 * parameter and report the outcome through its DialogResult.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using btFy13pd5uf4WC4h18;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel
{
    public class ViewRedirectViewModel : DevBaseViewModel
    {
        #region Private Members

        private readonly UIDocument uiDoc;
        private List<Autodesk.Revit.DB.View> _planes;
        private Autodesk.Revit.DB.View _selectedPlane;

        #endregion

        #region Public Members

        public List<Autodesk.Revit.DB.View> Planes
        {
            get => _planes;
            set
            {
                // Compared by reference, so a new list with the same views still notifies, while
                // adding to the current list raises nothing.
                if (_planes == value)
                {
                    return;
                }

                _planes = value;
                RaisePropertyChanged(kgbOBx7BanbFa22Hp9.ol99ukmDA(11106));
            }
        }

        public Autodesk.Revit.DB.View SelectedPlane
        {
            get => _selectedPlane;
            set
            {
                // Compared by reference, so a different View object for the same element still
                // counts as a change.
                if (ReferenceEquals(_selectedPlane, value))
                {
                    return;
                }

                _selectedPlane = value;
                RaisePropertyChanged(kgbOBx7BanbFa22Hp9.ol99ukmDA(11122));
            }
        }

        #endregion

        #region Construct

        public ViewRedirectViewModel(UIDocument uiDocument)
        {
            uiDoc = uiDocument;

            // Must exist before InitPlanList, which appends to it. SelectedPlane is set last so
            // that it sees the filled list, or gets null when no plan qualifies.
            Planes = new List<Autodesk.Revit.DB.View>();
            InitPlanList();
            SelectedPlane = Planes.FirstOrDefault();
        }

        #endregion

        #region Command

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void OkButtonClick(object param)
        {
            // Any other parameter type makes the command do nothing.
            if (param is System.Windows.Window window)
            {
                // Changes the active view before closing. Without a selected view nothing is
                // switched, so the caller is told not to proceed.
                if (SelectedPlane != null)
                {
                    uiDoc.ActiveView = SelectedPlane;
                }
                window.DialogResult = SelectedPlane != null;
            }
        }

        [DevExpress.Mvvm.DataAnnotations.Command]
        public void CancelButtonClick(object param)
        {
            if (param is System.Windows.Window window)
            {
                // Setting DialogResult closes a window shown with ShowDialog and returns false to
                // its caller.
                window.DialogResult = false;
            }
        }

        #endregion


        #region Private Methods

        private void InitPlanList()
        {
            var doc = uiDoc?.Document;
            // Without a UI document or a document, the list stays empty.
            if (doc == null)
            {
                return;
            }

            var allViews = new FilteredElementCollector(doc)
                .WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_Views))
                .ToElements().Cast<Autodesk.Revit.DB.View>();
            // Keeps non-template plan views of floor or engineering type. OrderBy uses
            // culture-aware string comparison, so "Level 10" sorts before "Level 2".
            Planes.AddRange(allViews.Where(v =>
                v is ViewPlan && !v.IsTemplate && (v.ViewType == ViewType.EngineeringPlan ||
                                                   v.ViewType == ViewType.FloorPlan)).OrderBy(v => v.Title));
        }

        #endregion
    }
}
