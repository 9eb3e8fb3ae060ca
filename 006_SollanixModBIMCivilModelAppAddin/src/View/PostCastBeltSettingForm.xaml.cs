using System.Runtime.CompilerServices;
using System.Windows;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    public partial class PostCastBeltSettingForm : Window
    {
        /// <summary>
        /// 自动布置构造器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostCastBeltSettingForm()
        {
            InitializeComponent();

            // Applies the shared dialog behaviour after the XAML is loaded.
            ShareFunctions.InitDialogBehavior(this);
        }
    }
}
