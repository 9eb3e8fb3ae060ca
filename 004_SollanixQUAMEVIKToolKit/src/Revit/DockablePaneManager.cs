/*
 * Holds process-wide dockable pane data: a dictionary that caches provider data per pane id and an
 * id for one pane, each created lazily on first access.
 */
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    /// <summary>
    /// 可停靠界面管理类
    /// </summary>
    public static class DockablePaneManager
    {
        /// <summary>
        /// 缓存的可停靠界面数据字典
        /// </summary>
        private static Dictionary<DockablePaneId, DockablePaneProviderData> _CachedPaneData;

        /// <summary>
        /// 缓存的可停靠界面数据字典
        /// </summary>
        public static Dictionary<DockablePaneId, DockablePaneProviderData> CachedPaneData
        {
            get
            {
                // Created on first access, so callers never receive null.
                if (DockablePaneManager._CachedPaneData == null)
                {
                    DockablePaneManager._CachedPaneData = new Dictionary<DockablePaneId, DockablePaneProviderData>();
                }
                return DockablePaneManager._CachedPaneData;
            }
        }

        private static DockablePaneId _CompPropdockPaneId;

        public static DockablePaneId CompPropPaneID
        {
            get
            {
                if (DockablePaneManager._CompPropdockPaneId == null)
                {
                    // A fixed GUID, so the id is built from the same value every time and cached
                    // after the first call.
                    string s = "C86F96CA-700A-4290-9650-80116F7D499F";
                    DockablePaneManager._CompPropdockPaneId = new DockablePaneId(new Guid(s));
                }
                return DockablePaneManager._CompPropdockPaneId;
            }
        }
    }
}
