/*
 * Builds a list of plan views from a Revit document so a WPF dialog can make one of them the
 * active view. Either constructor fills Planes with the document's non-template ViewPlan elements,
 * sorted by Title, and then picks a starting selection. The dialog binds to Planes and
 * SelectedPlane and passes its window to the OK or Cancel command. Each command sets the window's
 * DialogResult to close it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.QUAMEVIK.ToolKit.MVVM;

// ReSharper disable once CheckNamespace
namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    public class ViewRedirectViewModel : DevBaseViewModel
    {
        /// <summary>
        /// Used both to collect views and, on OK, to switch the active view; if it or its Document
        /// is null, the list stays empty.
        /// </summary>
        private readonly UIDocument uiDoc;
        private List<View> _planes;
        private View _selectedPlane;

        public ViewRedirectViewModel(UIDocument uiDocument)
        {
            uiDoc = uiDocument;
            Planes = new List<View>();
            InitPlanList();
            // FirstOrDefault leaves SelectedPlane null when no plan matched, and OkButtonClick
            // then reports that as a false DialogResult.
            SelectedPlane = Planes.FirstOrDefault();
        }

        public List<View> Planes
        {
            get => _planes;
            set => _planes = value;
        }

        public View SelectedPlane
        {
            get => _selectedPlane;
            set => _selectedPlane = value;
        }

        [Command]
        public void OkButtonClick(object param)
        {
            if (param is Window window)
            {
                if (SelectedPlane != null)
                {
                    uiDoc.ActiveView = SelectedPlane;
                }
                // Setting DialogResult closes a window shown with ShowDialog. Without a selected
                // view nothing was switched, so the caller is told not to proceed.
                window.DialogResult = SelectedPlane != null;
            }
        }

        [Command]
        public void CancelButtonClick(object param)
        {
            if (param is Window window)
            {
                window.DialogResult = false;
            }
        }

        private void InitPlanList()
        {
            if (uiDoc?.Document is null)
            {
                return;
            }

            // Gathers every element in the Views category and casts each one to View; the Where
            // below keeps only ViewPlan elements that are not templates.
            var actViewTypes = new FilteredElementCollector(uiDoc.Document)
                .WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_Views))
                .ToElements().Cast<View>();
            // This constructor accepts only floor and engineering plans; the other constructor
            // takes the allowed view types from its caller.
            Planes.AddRange(actViewTypes
                .Where(v => v is ViewPlan && !v.IsTemplate &&
                            (v.ViewType == ViewType.EngineeringPlan || v.ViewType == ViewType.FloorPlan))
                .OrderBy(v => v.Title));
        }

        public ViewRedirectViewModel(UIDocument uiDocument, List<ViewType> viewTypes)
        {
            uiDoc = uiDocument;
            Planes = new List<View>();
            InitViews(viewTypes);
            SetDefaultView();
        }

        public void SetDefaultView()
        {
            SetSelectedPlane(0);
        }

        private void InitViews(List<ViewType> viewTypes)
        {
            // Clearing an existing list keeps a repeated call from appending the same views a
            // second time.
            if (Planes is null)
            {
                Planes = new List<View>();
            }
            else
            {
                Planes.Clear();
            }

            if (uiDoc?.Document is null)
            {
                return;
            }

            var actViewTypes = new FilteredElementCollector(uiDoc.Document)
                .WherePasses(new ElementCategoryFilter(BuiltInCategory.OST_Views))
                .ToElements().Cast<View>();
            Planes.AddRange(actViewTypes
                .Where(v => v is ViewPlan && !v.IsTemplate &&
                            viewTypes.Contains(v.ViewType))
                .OrderBy(v => v.Title));
        }

        public void SetSelectedPlane(int viewIndex)
        {
            // With no views, the current selection is left unchanged.
            if (Planes.Count <= 0)
            {
                return;
            }

            // An index at or past the end falls back to the first view: with three views, index 5
            // selects Planes[0] and index 2 selects Planes[2].
            if (Planes.Count <= viewIndex)
            {
                SelectedPlane = Planes[0];
            }
            else
            {
                SelectedPlane = Planes[viewIndex];
            }
        }
    }
}
