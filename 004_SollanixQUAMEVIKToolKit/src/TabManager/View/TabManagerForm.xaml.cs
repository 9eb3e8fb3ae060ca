/*
 * Code-behind of the tab manager window: it builds a fresh view model, which loads the tabs on
 * construction, and on OK merges the two lists and hands them to TabManager to apply and then save
 * before closing. Cancel closes without doing either.
 */
using Sollanix.QUAMEVIK.ToolKit.TabManager.ViewModel;
using System.Windows;

namespace Sollanix.QUAMEVIK.ToolKit.TabManager.View
{
    /// <summary>
    /// TabManagerForm.xaml 的交互逻辑
    /// </summary>
    public partial class TabManagerForm : Window
    {
        public TabManagerForm()
        {
            InitializeComponent();

            TabManagerViewModel dataContext = new TabManagerViewModel();
            this.DataContext = dataContext;
        }

        private void OkBtn_OnClick(object sender, RoutedEventArgs e)
        {
            TabManagerViewModel tmv = this.DataContext as TabManagerViewModel;
            // Revit tabs go first, followed by plug-in tabs, each in their displayed order.
            var infoList = new System.Collections.Generic.List<Model.TabInfo>();
            infoList.AddRange(tmv.RevitList);
            infoList.AddRange(tmv.PlugInList);

            TabManager.ApplyTabInfoList(infoList);
            TabManager.SaveTabInfos(infoList);

            this.Close();
        }

        private void CancelBtn_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }




    }
}
