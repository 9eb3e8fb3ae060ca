using System.Runtime.CompilerServices;
using System.Windows;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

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
            // CenterOwner only centres when an Owner is set before the window is shown.
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
