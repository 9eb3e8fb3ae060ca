/*
 * Code-behind for a lintel hole-width window whose constructor only builds the XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using DevExpress.Xpf.Core;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    /// LintelHoleWidthForm.xaml interaction logic
    /// </summary>
    public partial class LintelHoleWidthForm : Window
    {
        public LintelHoleWidthForm()
        {
            InitializeComponent();
        }
    }
}
