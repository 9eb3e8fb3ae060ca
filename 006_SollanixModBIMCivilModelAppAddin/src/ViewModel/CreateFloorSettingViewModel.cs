/*
 * Backs a floor-setting dialog for a Revit document. It lists every floor type element in the
 * document, preselects one by name, and exposes the chosen type's core thickness as a whole
 * number, along with an offset and two flags for binding. Choosing a floor type recomputes
 * CoreThickness through the FloorType setter. The OK and Cancel commands close nothing themselves:
 * each stores a button title in a static field, searches the Revit application window's child
 * windows for a Button with that title, keeps its handle in the static finish field, then sends
 * that handle window message 245. Every instance shares both static fields.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.InteropServices;

    using Sollanix.QUAMEVIK.ToolKit.MVVM;
    using Sollanix.QUAMEVIK.ToolKit.Revit;

    using Autodesk.Revit.DB;

    using DevExpress.Mvvm.DataAnnotations;

    /// <summary>
    /// 创建楼板设置的视图模型
    /// </summary>
    public class CreateFloorSettingViewModel : DevBaseViewModel
    {
        /// <summary>
        /// Holds the value computed in the FloorType setter: the type's
        /// STRUCTURAL_FLOOR_CORE_THICKNESS parameter, passed through RevitTomm and rounded to an
        /// int.
        /// </summary>
        private int coreThickness;

        private object floorType;

        /// <summary>
        /// Handle of the button found by the last FindChildClassHwnd search. SendMessage reads it
        /// right after the search.
        /// </summary>
        internal static IntPtr finish;

        /// <summary>
        /// The title FindChildClassHwnd searches for. The recursive callback reads this field
        /// instead of taking a parameter, so the commands must set it before starting the search.
        /// </summary>
        private static string curPickButton = "OK";

        private Document rvtDocument;

        private List<object> floorTypeList;

        private bool isConstructional;

        private bool onlyBeam;

        private int offset;

        public CreateFloorSettingViewModel(Document rvtDoc, string floorTypeName, int offset,  bool isconstructional)
        {
            // OnlyBeam starts true for every new instance; the constructor has no parameter for
            // it.
            this.OnlyBeam = true;
            // The document must be stored before InitFloorTypeList runs, because its collector
            // reads this field.
            this.rvtDocument = rvtDoc;
            this.InitFloorTypeList();
            // The first listed type is the default, or null when the document has no floor types.
            // A type whose Name equals floorTypeName exactly (case-sensitive) replaces it, and a
            // null name keeps the default.
            var initType = this.FloorTypeList.FirstOrDefault();
            if (floorTypeName != null)
            {
                foreach (var item in this.FloorTypeList)
                {
                    if ((item as Element).Name == floorTypeName)
                    {
                        initType = item;
                        break;
                    }
                }
            }

            // Assigning through the property also fills CoreThickness from the chosen type.
            this.FloorType = initType;
            this.IsConstructional = isconstructional;
            this.Offset = offset;
        }

        public int CoreThickness
        {
            get
            {
                return this.coreThickness;
            }

            set
            {
                // Each guarded setter raises PropertyChanged only when the value actually changes.
                if (this.coreThickness == value)
                {
                    return;
                }

                this.coreThickness = value;
                this.RaisePropertyChanged("CoreThickness");
            }
        }

        // 楼板类型
        public object FloorType
        {
            get
            {
                return this.floorType;
            }

            set
            {
                if (object.Equals(this.floorType, value))
                {
                    return;
                }

                this.floorType = value;
                this.RaisePropertyChanged("FloorType");
                // Convert.ToInt32 rounds halves to the even number, so 150.5 becomes 150 and 151.5
                // becomes 152.
                double coreThickness = Convert.ToDouble((floorType as FloorType).GetElementParamterValue(BuiltInParameter.STRUCTURAL_FLOOR_CORE_THICKNESS));
                this.CoreThickness = Convert.ToInt32(coreThickness.RevitTomm());
            }
        }

        public List<object> FloorTypeList
        {
            get
            {
                return this.floorTypeList;
            }

            set
            {
                // The check compares references, so assigning the same list object again raises
                // nothing, even if its contents changed.
                if (this.floorTypeList == value)
                {
                    return;
                }

                this.floorTypeList = value;
                this.RaisePropertyChanged("FloorTypeList");
            }
        }

        public bool IsConstructional
        {
            get
            {
                return this.isConstructional;
            }

            set
            {
                if (this.isConstructional == value)
                {
                    return;
                }

                this.isConstructional = value;
                this.RaisePropertyChanged("IsConstructional");
            }
        }

        public bool OnlyBeam
        {
            get
            {
                return this.onlyBeam;
            }

            set
            {
                if (this.onlyBeam == value)
                {
                    return;
                }

                this.onlyBeam = value;
                this.RaisePropertyChanged("OnlyBeam");
            }
        }

        public int Offset
        {
            get
            {
                return this.offset;
            }

            set
            {
                if (this.offset == value)
                {
                    return;
                }

                this.offset = value;
                this.RaisePropertyChanged("Offset");
            }
        }

        [Command]
        public void CancelBtnClick(object param)
        {
            // 调用未托管方法
            IntPtr ptr = Autodesk.Windows.ComponentManager.ApplicationWindow;
            // The command does nothing when the Revit application window handle is zero.
            if (ptr != IntPtr.Zero)
            {
                // 存储关闭按钮的Name
                curPickButton = "Cancel";

                // 寻找关闭按钮的句柄
                FindChildClassHwnd(ptr, IntPtr.Zero);

                // 向关闭按钮发送消息
                SendMessage(finish, 245, IntPtr.Zero, 0);
            }
        }

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        public void FormClosingEvent(object sender, CancelEventArgs e)
        {
            // Closing the window takes the Cancel path, so it searches for and messages the Cancel
            // button just as the Cancel command does.
            this.CancelBtnClick(null);
        }

        [Command]
        public void OkBtnClick(object param)
        {
            // 调用未托管方法
            IntPtr ptr = Autodesk.Windows.ComponentManager.ApplicationWindow;
            // Same sequence as CancelBtnClick but with the title "OK". finish is overwritten by
            // whichever search ran last.
            if (ptr != IntPtr.Zero)
            {
                // 存储确定按钮的Name
                curPickButton = "OK";

                // 寻找确定按钮的句柄
                FindChildClassHwnd(ptr, IntPtr.Zero);

                // 向确定按钮发送消息
                SendMessage(finish, 245, IntPtr.Zero, 0);
            }
        }

        /// <summary>
        /// 寻找自定义按钮名称对应的句柄
        /// </summary>
        /// <param name="hwndParent">RevitUI程序句柄</param>
        /// <param name="lParam">传递IntPtr.Zero</param>
        /// <returns>bool值</returns>
        internal static bool FindChildClassHwnd(IntPtr hwndParent, IntPtr lParam)
        {
            // The method passes itself as the EnumChildWindows callback, so each child window is
            // searched in turn and, through further recursion, its own descendants.
            EnumWindowProc callback = new EnumWindowProc(FindChildClassHwnd);
            // FindWindowEx looks only among the direct children of hwndParent for a window of
            // class "Button" whose title equals curPickButton.
            IntPtr hChildwindow = FindWindowEx(hwndParent, IntPtr.Zero, "Button", curPickButton);
            if (hChildwindow != IntPtr.Zero)
            {
                finish = hChildwindow;
                // Returning false tells EnumChildWindows to stop enumerating at this level once
                // the button is found.
                return false;
            }

            EnumChildWindows(hwndParent, callback, IntPtr.Zero);
            // Returning true lets enumeration move on to the next child when this window held no
            // match.
            return true;
        }

        /// <summary>
        /// 初始化楼板类型列表
        /// </summary>
        private void InitFloorTypeList()
        {
            if (this.FloorTypeList == null)
            {
                this.FloorTypeList = new List<object>();
            }

            // Collects floor type elements, meaning the types themselves and not placed floors.
            var sindows = new FilteredElementCollector(this.rvtDocument).OfClass(typeof(FloorType)).WhereElementIsElementType();
            // AddRange appends without clearing the list, and a List<object> raises no change
            // events for the added items. The constructor calls this method once, right after the
            // empty list is created.
            this.FloorTypeList.AddRange(sindows.ToElements().Cast<ElementType>());
        }

        #region 非托管调用
        /// <summary>
        /// Win32 imports used by the OK and Cancel commands to find a button in Revit's window tree
        /// and send it a message.
        /// </summary>
        [DllImport("user32")]
        internal static extern bool EnumChildWindows(IntPtr window, EnumWindowProc callback, IntPtr lparam);

        internal delegate bool EnumWindowProc(IntPtr hWnd, IntPtr parameter);

        [DllImport("user32.dll", EntryPoint = "FindWindowEx")]
        internal static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        internal static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, int lParam);

        #endregion
    }
}
