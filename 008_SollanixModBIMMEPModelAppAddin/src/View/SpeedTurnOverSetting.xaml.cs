/*
 * Code-behind for the turnover settings window, which has three tabs for single-side, double-side
 * and multi-side turnovers. The constructor stores the Revit UIApplication and restores the tab
 * last used from the SpeedTurnOverConfigData singleton. The selection handler writes each new
 * index back to that singleton. The first time each tab is selected, the handler builds its
 * control and view model from uiApp and caches them in a field, so later visits reuse them and
 * keep their state.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Exceptions;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.MEPModel.API;
using Sollanix.ModBIM.MEPModel.API.ConfigData;
using Sollanix.ModBIM.MEPModel.AppAddin.ViewModel;
using Sollanix.ModBIM.MEPModel.AppAddin.View.Control;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    /// <summary>
    /// SpeedTurnoverSetting.xaml 的交互逻辑
    /// </summary>
    public partial class SpeedTurnOverSetting : Window
    {
        /// <summary>
        /// Holds the session passed to every turnover view model this window creates.
        /// </summary>
        public UIApplication uiApp;

        /// <summary>
        /// Each field stays null until its tab is first selected. From then on, a non-null value
        /// marks that tab's control as built and already added to its panel.
        /// </summary>
        private SingleOrDoubleTurnOverControl doubleTurnOverControl;
        private MuchSideTurnOverControl muchTurnOverControl;
        private SingleOrDoubleTurnOverControl singleTurnOverControl;

        public SpeedTurnOverSetting(UIApplication uiApplication)
        {
            InitializeComponent();
            // uiApp is set before SelectedIndex, so a SelectionChanged raised by that assignment
            // can already build view models with it.
            uiApp = uiApplication;
            // Restores the tab chosen the last time this window was open, because the handler
            // stores CurTabIndex on every change.
            tabControl.SelectedIndex = SpeedTurnOverConfigData.Instance().CurTabIndex;
            Sollanix.QUAMEVIK.ToolKit.Utils.Common.ShareFunctions.InitDialogBehavior(this);
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {

                // The index is read from tabControl and not from the event arguments. A
                // SelectionChanged that bubbles up from a nested selector only stores the same
                // index again.
                SpeedTurnOverConfigData.Instance().CurTabIndex = tabControl.SelectedIndex;
                if (tabControl.SelectedIndex == 0)
                {
                    if (singleTurnOverControl == null)
                    {
                        singleTurnOverControl = new SingleOrDoubleTurnOverControl(this);
                        // The flag passed here is true for the single-side tab. The double-side
                        // tab passes false to the same view model type.
                        singleTurnOverControl.DataContext = new SpeedSingleOrDoubleTurnOverViewModel(uiApp, true);
                        DpSingleSide.Children.Add(singleTurnOverControl);
                    }

                }
                else if (tabControl.SelectedIndex == 1)
                {
                    if (doubleTurnOverControl == null)
                    {
                        doubleTurnOverControl = new SingleOrDoubleTurnOverControl(this);
                        doubleTurnOverControl.DataContext = new SpeedSingleOrDoubleTurnOverViewModel(uiApp, false);
                        DpDoubleSide.Children.Add(doubleTurnOverControl);
                    }
                }
                else if (tabControl.SelectedIndex == 2)
                {
                    if (muchTurnOverControl == null)
                    {
                        // The multi-side tab uses its own control and view model type. An index
                        // above 2 only updates CurTabIndex and builds nothing.
                        muchTurnOverControl = new MuchSideTurnOverControl(this);
                        muchTurnOverControl.DataContext = new SpeedMuchSideTurnOverViewModel(uiApp);
                        DpMuchSide.Children.Add(muchTurnOverControl);
                    }
                }
            }
        }
    }
}
