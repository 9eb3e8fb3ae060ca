/*
 * Window code-behind whose only logic is its constructor: it builds the XAML-declared content,
 * then hands the window to the shared dialog behavior initializer.
 */
using System.Windows.Controls;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Button = System.Windows.Controls.Button;
using DataGrid = System.Windows.Controls.DataGrid;

namespace Sollanix.BIM.Decoration.Modeling.View
{
    /// <summary>
    ///     RoomFindForm.xaml 的交互逻辑
    /// </summary>
    public partial class RoomFindForm : BaseWindow
    {
        public RoomFindForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior( this );
        }
    }
}
