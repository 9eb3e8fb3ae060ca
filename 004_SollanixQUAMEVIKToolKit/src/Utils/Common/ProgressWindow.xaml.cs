/*
 * Stacks one progress control per task in a window and hands each task its view model's
 * IProgress<int> for reporting increments. DoEvents lets queued dispatcher work, such as
 * repainting, run while the UI thread is busy.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    /// <summary>
    /// ProgressWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressWindow : Window
    {
        public ProgressWindow()
        {
            InitializeComponent();
        }

        public IProgress<int> CreateProgressBar(string title, int maxValue, int minValue = 0)
        {
            ProgressControl progressControl = new ProgressControl();

            ProgressViewModel viewModel = progressControl.DataContext as ProgressViewModel;
            viewModel.TaskTitle = title;
            viewModel.MaxValue = maxValue;
            viewModel.MinValue = minValue;
            ProgressContainer.Children.Add(progressControl);

            // The window grows 50 per bar plus 20, so two bars give a height of 120.
            this.Height = ProgressContainer.Children.Count * 50;
            this.Height += 20;

            return viewModel.ProgressIndicator;
        }

        /// <summary>
        /// Queues ExitFrame at Background priority and pushes a nested frame. The frame processes
        /// higher-priority queued work and returns once ExitFrame stops it.
        /// </summary>
        public void DoEvents()
        {

            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                                     new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        public object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;
            return null;
        }
    }
}
