/*
 * Classifies a tab as Revit, PlugIn or Unknown; Revit is 0, the default.
 */
namespace Sollanix.QUAMEVIK.ToolKit.TabManager.Model
{
    public enum TabType
    {
        Revit,
        PlugIn,
        Unknown,
    }
}
