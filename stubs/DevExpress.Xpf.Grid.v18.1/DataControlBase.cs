// Stand-in for DevExpress.Xpf.Grid: DevExpress.Xpf.Grid.DataControlBase. Keeps its rows in memory: the
// items of ItemsSource in order (read again when the source reports a change), a row handle being a row's
// index; the current and selected rows are kept with them. Draws nothing of its own.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid
{
    public abstract class DataControlBase : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(object), typeof(DataControlBase),
            new PropertyMetadata(null, (d, e) => ((DataControlBase)d).SourceChanged(e.OldValue, e.NewValue)));

        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(
            nameof(CurrentItem), typeof(object), typeof(DataControlBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((DataControlBase)d).OnCurrentItemChanged()));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(DataControlBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private List<object> rows = new List<object>();

        public object ItemsSource
        {
            get => GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object CurrentItem
        {
            get => GetValue(CurrentItemProperty);
            set => SetValue(CurrentItemProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
            nameof(SelectedItems), typeof(IList), typeof(DataControlBase), new PropertyMetadata(null));

        public IList SelectedItems
        {
            get
            {
                var items = (IList)GetValue(SelectedItemsProperty);
                if (items == null)
                {
                    SetValue(SelectedItemsProperty, items = new ObservableCollection<object>());
                }
                return items;
            }
            set => SetValue(SelectedItemsProperty, value);
        }

        /// <summary>
        /// This stub counts every item of the source, while DevExpress's grid counts the rows its
        /// filter and grouping leave visible.
        /// </summary>
        public int VisibleRowCount => rows.Count;

        internal IList<object> Rows => rows;

        internal object GetRow(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count ? rows[rowHandle] : null;

        internal int GetRowHandle(object row) => row == null ? -1 : rows.IndexOf(row);

        public void RefreshData()
        {
            rows = (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            SortRows(rows);
            if (CurrentItem != null && !rows.Contains(CurrentItem))
                CurrentItem = null;
            foreach (object gone in SelectedItems.Cast<object>().Where(r => !rows.Contains(r)).ToList())
                SelectedItems.Remove(gone);
        }

        public virtual void UnselectAll()
        {
            SelectedItems.Clear();
            SelectedItem = null;
        }

        /// <summary>
        /// Both calls are empty in this stub, so each change to SelectedItems takes effect at once;
        /// DevExpress's grid holds back selection updates between BeginSelection and EndSelection.
        /// </summary>
        public void BeginSelection() { }

        public void EndSelection() { }

        private void SourceChanged(object oldSource, object newSource)
        {
            if (oldSource is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnSourceCollectionChanged;
            else if (oldSource is IBindingList oldList)
                oldList.ListChanged -= OnSourceListChanged;
            if (newSource is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnSourceCollectionChanged;
            else if (newSource is IBindingList newList)
                newList.ListChanged += OnSourceListChanged;
            OnItemsSourceChanged();
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => OnItemsSourceChanged();

        private void OnSourceListChanged(object sender, ListChangedEventArgs e) => OnItemsSourceChanged();

        protected virtual void SortRows(List<object> rows) { }

        protected virtual void OnItemsSourceChanged() => RefreshData();

        protected virtual void OnCurrentItemChanged() { }
    }
}
