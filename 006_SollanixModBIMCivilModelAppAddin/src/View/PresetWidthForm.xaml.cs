/*
 * Presents a grid of preset widths and forwards each toolbar item and button click to the
 * PresetWidthViewModel taken from the DataContext. It passes the window, and for OK also the grid,
 * where the view model needs them. Without such a view model, every handler does nothing.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using DevExpress.Xpf.Bars;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    public partial class PresetWidthForm : Window
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PresetWidthForm()
        {
            InitializeComponent();

            ShareFunctions.InitDialogBehavior(this);
            // This is set after InitDialogBehavior, so this start position takes precedence over
            // any set there.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        private PresetWidthViewModel ViewModel => DataContext as PresetWidthViewModel;

        private void AddItem_ItemClick(object sender, ItemClickEventArgs e) => ViewModel?.AddNewItem();

        private void DeleteItem_ItemClick(object sender, ItemClickEventArgs e) => ViewModel?.DeleteItem();

        private void MeasureItem_ItemClick(object sender, ItemClickEventArgs e) => ViewModel?.MeasureWidthClick(this);

        private void OkButton_Click(object sender, RoutedEventArgs e) => ViewModel?.OkClick(this, PresetWidthGrid);

        private void CancelButton_Click(object sender, RoutedEventArgs e) => ViewModel?.CancelClick(this);
    }
}
