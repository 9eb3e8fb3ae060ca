/*
 * Holds the bound values of one progress bar and raises PropertyChanged so bindings refresh. Each
 * report made through its Progress<int> is added to CurrentValue rather than setting it. Example:
 * Report(5) twice moves CurrentValue from 0 to 10.
 */
using System;
using System.ComponentModel;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    /// <summary>
    /// ViewModel for a progress bar.
    /// </summary>
    public class ProgressViewModel : INotifyPropertyChanged
    {
        private int curValue;
        private int maxValue;
        private int minValue;
        private Progress<int> progressIndicator;
        private PropertyChangedEventHandler propertyChanged;
        private string taskTitle;

        /// <summary>
        /// Initializes a new instance of the ProgressViewModel class.
        /// </summary>
        public ProgressViewModel()
        {
            // The IProgress<int> instance must be constructed on the UI thread so that it
            // has the correct sync context.
            progressIndicator = new Progress<int>(ReportProgress);
        }

        // INotifyPropertyChanged interface implementation.
        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChanged += value; }
            remove { propertyChanged -= value; }
        }

        public int CurrentValue
        {
            get { return curValue; }
            set
            {
                curValue = value;
                NotifyPropertyChanged("CurrentValue");
            }
        }

        public int MaxValue
        {
            get { return maxValue; }
            set
            {
                maxValue = value;
                NotifyPropertyChanged("MaxValue");
            }
        }

        public int MinValue
        {
            get { return minValue; }
            set
            {
                minValue = value;
                // An empty property name tells WPF that all properties changed, so every binding
                // rereads.
                NotifyPropertyChanged("");
            }
        }

        public Progress<int> ProgressIndicator
        {
            get { return progressIndicator; }
        }

        /// <summary>
        /// Raises no notification, so a bound view shows the title only if it is set before the
        /// view reads it, as CreateProgressBar does.
        /// </summary>
        public string TaskTitle
        {
            get
            {
                return taskTitle;
            }
            set
            {
                taskTitle = value;
            }
        }

        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Runs on the synchronization context captured by the constructor and adds the reported
        /// delta to CurrentValue.
        /// </summary>
        private void ReportProgress(int progress)
        {
            CurrentValue += progress;
        }
    }
}
