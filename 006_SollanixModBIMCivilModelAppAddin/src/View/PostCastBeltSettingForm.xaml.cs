/*
 * Hosts the post-cast belt settings window. The constructor sets no DataContext, so the caller
 * must supply a PostCastBeltSettingViewModel. That view model is handed the window when it loads
 * and again when it closes; with any other DataContext, both handlers do nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;

using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel;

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

            ShareFunctions.InitDialogBehavior(this);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as PostCastBeltSettingViewModel)?.FormLoaded(this);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            (DataContext as PostCastBeltSettingViewModel)?.DisposeFinished(this);
        }
    }
}
