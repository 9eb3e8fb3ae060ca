/*
 * Builds the view redirect window, then applies the shared dialog behavior from ShareFunctions
 * once the markup is loaded.
 */
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using System.Windows;

namespace Sollanix.ModBIM.MEPModel.AppAddin.View
{
    public partial class ViewRedirectForm
    {
        public ViewRedirectForm()
        {
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
        }
    }
}
