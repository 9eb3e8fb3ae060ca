/*
 * Plain data holders for a tab's ID, type and name; TabInfo adds a visibility flag and is the type
 * the manager's view model lists, applies and saves.
 */
namespace Sollanix.QUAMEVIK.ToolKit.TabManager.Model
{
    public class TabModeInfo
    {
        public string tabID { get; set; }

        public TabType tabType { get; set; }

        public string tabName { get; set; }
    }


    public class TabInfo
    {
        public string tabID { get; set; }

        public TabType tabType { get; set; }

        public string tabName { get; set; }

        public bool visible { get; set; }
    }
}
