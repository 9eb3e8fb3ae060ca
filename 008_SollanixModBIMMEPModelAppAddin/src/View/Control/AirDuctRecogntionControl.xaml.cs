/*
 * Builds the air-duct recognition control and puts its grid columns back into one fixed order
 * whenever a lookup editor's selected index changes.
 */
using DevExpress.Xpf.Core;
using System.Windows;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View.Control
{
    public partial class AirDuctRecogntionControl
    {
        public AirDuctRecogntionControl()
        {
            InitializeComponent();
        }

        private void LookUpEditBase_OnSelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // Positions 1 through 7 are reassigned on each change, so any earlier reordering of
            // these columns is undone.
            NameColumn.VisibleIndex = 1;
            SystemColumn.VisibleIndex = 2;
            TypeColumn.VisibleIndex = 3;
            BottomOffdetColumn.VisibleIndex = 4;
            TopOffsetColumn.VisibleIndex = 5;
            OffsetColumn.VisibleIndex = 6;
            CountColumn.VisibleIndex = 7;
        }
    }
}
