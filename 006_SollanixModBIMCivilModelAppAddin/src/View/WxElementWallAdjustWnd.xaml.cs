/*
 * Lists column–slab check rows in a grid and lets the user mark them, locate their Revit elements,
 * or request a wall extension that runs later through a Revit external event. InitData must be
 * called before the window is used. It stores the handler and event that the extend button and the
 * close handler use directly, and the UI document used for locating. UpdateData prunes rows whose
 * column or slab id matches a deleted id, and closing the window disposes the external event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Grid;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.ExternalEvent;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    public partial class WxElementWallAdjustWnd : BaseWindow ,INeedNotifyUpdateForm
    {
        /// <summary>
        /// Wraps the active document. It stays null unless InitData got both command data and a
        /// list, which makes locating a no-op.
        /// </summary>
        private UIDocument fUiDocument;
        private Autodesk.Revit.UI.ExternalEvent ExEvent;
        private RequestHandler Handler;
        public WxElementWallAdjustWnd()
        {
            InitializeComponent();

            ShareFunctions.InitDialogBehavior(this);
        }

        /// <summary>
        /// The grid only gets rows when both commandData and gdList are non-null; the handler and
        /// event are stored regardless.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InitData(ExternalCommandData commandData, List<CheckStructStandardDispItem> gdList, Autodesk.Revit.UI.ExternalEvent exEvent, RequestHandler handler)
        {
            this.Handler = handler;
            this.ExEvent = exEvent;
            if (commandData != null && gdList != null)
            {
                this.fUiDocument = new UIDocument(commandData.Application.ActiveUIDocument.Document);
                DataGrid1.ItemsSource = gdList;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateData(IList<object> deleteIds)
        {
            // Rows are matched as text: each deleted id is turned into a string and compared with
            // the row's column and slab ids, so a row is dropped if either one matches.
            if (DataGrid1.ItemsSource is List<CheckStructStandardDispItem>)
            {
                IList<string> delIds = new List<string>();
                foreach (var itemId in deleteIds)
                {
                    delIds.Add(itemId.ToString());
                }

                var datas = DataGrid1.ItemsSource as List<CheckStructStandardDispItem>;
                //点击示值会报错 -取消绑定数据
                DataGrid1.ItemsSource = null;

                //刷新数据
                for (int i = datas.Count - 1; i >= 0; i--)
                {
                    // The loop walks backwards so that removals do not shift indices still to be
                    // visited. For example, with three rows and deleted id 101 matching row 1's
                    // column id, row 1 is removed and rows 0 and 2 remain.
                    var item = datas[i];
                    if (delIds.Contains(item.ColumnElementId) || delIds.Contains(item.SlabElementId))
                    {
                        datas.Remove(item);
                    }
                }
                // List<T> raises no change notifications, so reassigning the pruned list is what
                // makes the grid show the removal.
                DataGrid1.ItemsSource = datas;
            }
        }

        #region 按钮设置
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnExtend_Click(object sender, RoutedEventArgs e)
        {
            // Make records the ExtendWall request together with the grid itself, so the handler
            // reads the rows when it runs. Raise only queues the event, which Revit executes later
            // in its API context.
            this.Focus();
            Handler.Request.Make(RequestId.ExtendWall, DataGrid1);
            this.ExEvent.Raise();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnSelectedAll_Click(object sender, RoutedEventArgs e)
        {
            if (DataGrid1.ItemsSource is List<CheckStructStandardDispItem>)
            {
                var datas = DataGrid1.ItemsSource as List<CheckStructStandardDispItem>;
                // Null rows are skipped and only rows whose flag differs are written; UpdateLayout
                // then refreshes the grid so the new check state appears.
                for (int i = 0; i < datas.Count; i++)
                {
                    var item = datas[i];
                    if (item != null && !item.Selected)
                    {
                        item.Selected = true;
                    }
                }
                DataGrid1.UpdateLayout();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnSelectedNone_Click(object sender, RoutedEventArgs e)
        {
            if (DataGrid1.ItemsSource is List<CheckStructStandardDispItem>)
            {
                var datas = DataGrid1.ItemsSource as List<CheckStructStandardDispItem>;
                // This mirrors select-all: only checked, non-null rows are cleared before the grid
                // is refreshed.
                for (int i = 0; i < datas.Count; i++)
                {
                    var item = datas[i];
                    if (item != null && item.Selected)
                    {
                        item.Selected = false;
                    }
                }
                DataGrid1.UpdateLayout();
            }
        }

        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Locate_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a selected row of the expected type is located; its GetItemData result supplies
            // the Revit elements.
            if (DataGrid1.SelectedItem is CheckStructStandardDispItem)
            {
                var detectionData = DataGrid1.SelectedItem as CheckStructStandardDispItem;
                
                ShowAndSelectElements(detectionData.GetItemData(), true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowAndSelectElements(CheckStructStandardData aDetectionData, bool showElement)
        {
            if (null != this.fUiDocument)
            {
                if (null != aDetectionData)
                {
                    // Each located row yields two ids, the column's and the slab's, taken from
                    // their wrapped Revit elements.
                    ICollection<ElementId> selectElementIds = new List<ElementId>();
                    selectElementIds.Add(aDetectionData.ColumnElement.RsElement.Id);
                    selectElementIds.Add(aDetectionData.SlabElement.RsElement.Id);
                    if (showElement)
                    {
                        // ShowElements brings the pair into view before SetElementIds replaces the
                        // current Revit selection with it.
                        this.fUiDocument.ShowElements(selectElementIds);
                    }
                    this.fUiDocument.Selection.SetElementIds(selectElementIds);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Window_Closed(object sender, EventArgs e)
        {
            // Disposing releases the external event, and clearing the fields drops the window's
            // references to the event and handler after closing.
            this.ExEvent.Dispose();
            this.ExEvent = null;
            this.Handler = null;
        }
    }
}
