/*
 * Keeps one process-wide list of WPF windows so a tool can bring back a window it already opened,
 * close them all, or pass deleted ids to them. CreateWPFWindowsManager must run before any other
 * member, because the list starts out null and each member dereferences it.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Sollanix.QUAMEVIK.ToolKit.Utils.Common
{
    public static class WPFWindowsManager
    {
        #region Private Members

        private static List<Window> list;

        #endregion

        #region Public Members

        public static void Add(Window wds)
        {
            if (!list.Contains(wds))
            {
                list.Add(wds);
            }
        }

        public static void CloseAllOpenedWindow()
        {
            // Walks from the last entry down to index 0, so an entry removed during Close would
            // not shift the entries still to be visited.
            for (var i = list.Count - 1; i > -1; i--)
            {
                var item = list[i];
                if (item is null) continue;
                if (item.IsVisible)
                {
                    item.Close();
                }
            }
        }

        public static void CreateAndShowWindow<T>(ref T wdsObj)
        {
            // A window already in the list is brought forward rather than opened a second time.
            // Otherwise a new T is built with its parameterless constructor and written back
            // through ref; it is registered and shown only if it is a Window.
            if (wdsObj is Window wds && Find(wds))
            {
                wds.WindowState = WindowState.Normal;
                wds.Topmost = true;
                wds.Focus();
            }
            else
            {
                wdsObj = (T) Activator.CreateInstance(typeof(T));
                if (!(wdsObj is Window obj)) return;
                Add(obj);
                obj.Show();
            }
        }

        public static void CreateWPFWindowsManager()
        {
            if (list is null)
            {
                list = new List<Window>();
            }
        }

        public static bool Find(Window wds)
        {
            return list.Contains(wds);
        }

        public static void Remove(Window wds)
        {
            if (list.Contains(wds))
            {
                list.Remove(wds);
            }
        }

        public static void NotifyDelete(IList<object> deleteIds)
        {
            foreach (var l in list)
            {
                if (l is INeedNotifyUpdateForm)
                {
                    (l as INeedNotifyUpdateForm)?.UpdateData(deleteIds);
                }
            }
        }

        #endregion
    }
}
