// Stand-in for Autodesk RevitAPIUI: Autodesk.Revit.UI.RibbonPanel, a ribbon panel holding the items added to it.
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    public class RibbonPanel
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        internal RibbonPanel(string name)
        {
            Name = name;
            Title = name;
        }

        public string Name { get; }
        public string Title { get; set; }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            RibbonItem item = Make(itemData);
            items.Add(item);
            return item;
        }

        /// <summary>
        /// Revit's panel also takes radio button group, combo box and text box data, but this stub
        /// throws for them.
        /// </summary>
        private static RibbonItem Make(RibbonItemData data) =>
            data is PushButtonData push ? new PushButton(push)
            : data is SplitButtonData split ? new SplitButton(split)
            : data is PulldownButtonData pull ? (RibbonItem)new PulldownButton(pull)
            : throw new Autodesk.Revit.Exceptions.ArgumentException("The stand-in ribbon takes push, pulldown and split buttons.");

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2) => AddStacked(item1, item2);
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3) => AddStacked(item1, item2, item3);

        private IList<RibbonItem> AddStacked(params RibbonItemData[] datas)
        {
            var stacked = new List<RibbonItem>();
            foreach (RibbonItemData d in datas) stacked.Add(AddItem(d));
            return stacked;
        }

        /// <summary>
        /// Revit adds a separator to the panel, but this stub records nothing, so GetItems never
        /// shows one.
        /// </summary>
        public void AddSeparator() { }
        public IList<RibbonItem> GetItems() => items.AsReadOnly();
    }
}
