/*
 * View model for the tab manager window: it reads the configured tabs through TabManager, splits
 * them by type into two observable lists for the window to bind, and derives each grid's
 * visibility from whether its list has items.
 */
using Sollanix.QUAMEVIK.ToolKit.TabManager.Model;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace Sollanix.QUAMEVIK.ToolKit.TabManager.ViewModel
{
    /// <summary>
    /// 视图数据交互
    /// </summary>
    public class TabManagerViewModel : INotifyPropertyChanged
    {
        private bool _plugGridVisible;
        private bool _revitGridVisible;
        private ObservableCollection<TabInfo> _plugInList;
        private ObservableCollection<TabInfo> _revitList;

        public TabManagerViewModel()
        {
            _plugGridVisible = true;
            _revitGridVisible = true;

            _plugInList = new ObservableCollection<TabInfo>();
            _revitList = new ObservableCollection<TabInfo>();

            InitTabInfoList();
        }

        public Visibility PlugGridVisible
        {
            // This is computed on each read rather than stored: an empty list gives Collapsed, and
            // one or more tabs give Visible.
            get { return _plugInList.Count > 0 ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility RevitGridVisible
        {
            get { return _revitList.Count > 0 ? Visibility.Visible : Visibility.Collapsed; }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// PropertyChanged is raised only when something has subscribed, so a view model with no
        /// bound view does nothing here.
        /// </summary>
        protected void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }


        public ObservableCollection<TabInfo> RevitList
        {
            get { return _revitList; }
            set
            {
                _revitList = value;
                NotifyPropertyChanged("RevitList");
            }
        }

        public ObservableCollection<TabInfo> PlugInList
        {
            get { return _plugInList; }
            set
            {
                _plugInList = value;
                NotifyPropertyChanged("PlugInList");
            }
        }

        /// <summary>
        /// 初始化列表
        /// </summary>
        public void InitTabInfoList()
        {
            var infoList = TabManager.ReadConfigTabInfos();

            // Clearing first keeps a repeated call from duplicating entries, and the same
            // collection instances are reused, so existing bindings keep working.
            _revitList.Clear();
            _plugInList.Clear();

            foreach (var tabInfo in infoList)
            {
                // A tab whose type is neither Revit nor PlugIn lands in neither list, so it is
                // also left out of what OK later applies and saves.
                switch (tabInfo.tabType)
                {
                    case TabType.Revit:
                        _revitList.Add(tabInfo);
                        break;
                    case TabType.PlugIn:
                        _plugInList.Add(tabInfo);
                        break;
                }
            }
        }

    }


}
