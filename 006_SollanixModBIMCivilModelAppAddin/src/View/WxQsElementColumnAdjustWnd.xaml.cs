/*
 * Window that shows column and slab check rows in a DevExpress grid and lets the user tick rows,
 * locate a row's elements in Revit and request a column extension. InitData has to be called
 * first: it stores the external event and request handler and binds the row list to the grid. The
 * extend button posts a request carrying the grid and raises the external event, so the handler
 * does the Revit work later in API context. UpdateData drops rows whose column or slab id is among
 * the given ids. Closing the window disposes the external event.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DevExpress.Xpf.Grid;
using Sollanix.QUAMEVIK.ToolKit.Utils.Common;
using Sollanix.ModBIM.CivilModel.AppAddin.ExternalEvent;
using Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Sollanix.ModBIM.CivilModel.AppAddin.View
{
    /// <summary>
    /// Interaction logic for WxQsElementColumnAdjustWnd.xaml
    /// </summary>
    public partial class WxQsElementColumnAdjustWnd : BaseWindow, INeedNotifyUpdateForm
    {
        /// <summary>
        /// 当前Document的显示处理
        /// </summary>
        UIDocument fUiDocument;
        /// <summary>
        /// The independent external event which Invokes Revit application APIs
        /// 与图纸无关的可调用 Revit API的ExEvent
        /// </summary>
        private Autodesk.Revit.UI.ExternalEvent ExEvent;
        /// <summary>
        /// 图纸无关专业的API请求处理者
        /// </summary>
        private RequestHandler Handler;

        /// <summary>
        ///     图纸无关窗口构造函数
        /// </summary>
        public WxQsElementColumnAdjustWnd()
        {
            // InitializeComponent has to run before dialog behaviour is applied, because the
            // XAML-defined elements must exist by then.
            InitializeComponent();
            ShareFunctions.InitDialogBehavior(this);
        }

        /// <summary>
        /// The handler and event are stored even when commandData or gdList is null; in that case
        /// the grid stays unbound and fUiDocument stays null, so locating rows does nothing.
        /// </summary>
        public void InitData(ExternalCommandData commandData, List<CheckStructStandardDispItem> gdList, 
            Autodesk.Revit.UI.ExternalEvent exEvent, RequestHandler handler)
        {
            Handler = handler;
            ExEvent = exEvent;
            if (commandData != null && gdList != null)
            {        
                this.fUiDocument = new UIDocument(commandData.Application.ActiveUIDocument.Document);
                DataGrid1.ItemsSource = gdList;
            }
        }

        public void UpdateData(IList<object> deleteIds)
        {
            // Runs only when the grid is bound to the list that InitData supplies; any other
            // source leaves the grid unchanged.
            if (DataGrid1.ItemsSource is List<CheckStructStandardDispItem>)
            {
                IList<string> ids = new List<string>();
                foreach (var item in deleteIds)
                {
                    // Ids are compared in string form, so each incoming object is matched by its
                    // ToString value against the row's ColumnElementId and SlabElementId.
                    ids.Add(item.ToString());
                }
                var list = DataGrid1.ItemsSource as List<CheckStructStandardDispItem>;
                // A plain List raises no change notifications, so the source is detached before
                // editing and reassigned afterwards to make the grid rebind the same list.
                DataGrid1.ItemsSource = null;
                // Walking backwards keeps the remaining indexes valid while rows are removed. For
                // example, ids {"5"} removes every row whose column id or slab id is "5".
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    var item = list[i];
                    if (ids.Contains(item.ColumnElementId) || ids.Contains(item.SlabElementId))
                    {
                        list.Remove(item);
                    }
                }
                DataGrid1.ItemsSource = list;
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BtnExtend_Click(object sender, RoutedEventArgs e)
        {
            {
                this.Focus();
                // The request is stored before Raise so that the handler finds it when Revit runs
                // the event; the handler receives the grid itself rather than a copy of the rows.
                Handler.Request.Make(RequestId.ExtendColumn, DataGrid1);
                ExEvent.Raise();
            }
        }

        private void BtnSelectedAll_Click(object sender, RoutedEventArgs e)
        {
            if(DataGrid1.ItemsSource is List<CheckStructStandardDispItem>)
            {
                var pan = DataGrid1.ItemsSource as List<CheckStructStandardDispItem>;
                for (int i = 0; i < pan.Count; i++)
                {
                    var item = pan[i];
                    // Only rows whose flag differs are changed, and null rows are skipped.
                    if (item != null && item.Selected == false) item.Selected = true;
                }
                // Forces the grid to redraw after the flags change.
                DataGrid1.UpdateLayout();
            }

        }

        private void BtnSelectedNone_Click(object sender, RoutedEventArgs e)
        {
            if (DataGrid1.ItemsSource is List<CheckStructStandardDispItem>)
            {
                var pan = DataGrid1.ItemsSource as List<CheckStructStandardDispItem>;
                for (int i = 0; i < pan.Count; i++)
                {
                    var item = pan[i];
                    // Only rows that are currently ticked are cleared, and null rows are skipped.
                    if (item != null && item.Selected == true) item.Selected = false;
                }
                DataGrid1.UpdateLayout();
            }
        }

        private void Locate_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataGrid1.SelectedItem is CheckStructStandardDispItem)
            {
                var item = DataGrid1.SelectedItem as CheckStructStandardDispItem;
                // Locating always passes true, so the view also moves to the elements and does not
                // only select them.
                ShowAndSelectElements(item.GetItemData(), true);
            }
        }

        private void ShowAndSelectElements(CheckStructStandardData aDetectionData, bool showElement)
        {
            // Does nothing before InitData has set the document or when the row has no data.
            if (this.fUiDocument!=null && aDetectionData!=null)
            {
                ICollection<ElementId> docEleIDs = new List<ElementId>();
                docEleIDs.Add(aDetectionData.ColumnElement.RsElement.Id); //显示柱元素
                docEleIDs.Add(aDetectionData.SlabElement.RsElement.Id);   //显示板元素

                //判断是否显示并切换视图，定位到元素位置
                if (showElement)
                {
                    // ShowElements brings the elements into view in the Revit UI, switching views
                    // if necessary.
                    fUiDocument.ShowElements(docEleIDs);
                }
                //选择元素,反馈到图纸中
                fUiDocument.Selection.SetElementIds(docEleIDs);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // After closing, the event is disposed and both references are cleared, so no request
            // can be raised from this window again.
            ExEvent.Dispose();
            ExEvent = null;
            Handler = null;
        }
    }
}
