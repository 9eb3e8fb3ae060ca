/*
 * Backs the room-selection dialog with two yes/no options, both on by default, and closes the
 * dialog with a result. OkButtonClick and CancelButtonClick take the window as their command
 * parameter and set its DialogResult to true or false; the two flags stay readable after the
 * window closes.
 */
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using DevExpress.Mvvm.DataAnnotations;
using Sollanix.QUAMEVIK.ToolKit;
using Sollanix.QUAMEVIK.ToolKit.MVVM;
using Sollanix.QUAMEVIK.ToolKit.Revit;

namespace Sollanix.BIM.Decoration.Modeling.ViewModel
{
    /// <summary>
    /// 房间选择页模型
    /// </summary>
    public class RoomSelectionViewModel : DevBaseViewModel
    {
        private bool decorateSelectedRooms;
        private bool roomInCurModel;

        /// <summary>
        /// 初始化
        /// </summary>
        public RoomSelectionViewModel()
        {
            DecorateSelectedRooms = true;
            RoomInCurModel = true;
        }

        /// <summary>
        /// 是否装饰选定的选项
        /// </summary>
        public bool DecorateSelectedRooms
        {
            get => decorateSelectedRooms;
            set
            {
                if (decorateSelectedRooms == value)
                {
                    return;
                }

                decorateSelectedRooms = value;
                RaisePropertyChanged(nameof(DecorateSelectedRooms));
            }
        }

        /// <summary>
        /// 是否处于当前模型中
        /// </summary>
        public bool RoomInCurModel
        {
            get => roomInCurModel;
            set
            {
                if (roomInCurModel == value)
                {
                    return;
                }

                roomInCurModel = value;
                RaisePropertyChanged(nameof(RoomInCurModel));
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void OkButtonClick(object param)
        {
            // Any parameter that is not a Window is ignored, and the dialog stays open.
            var window = param as Window;
            if (window == null)
            {
                return;
            }

            // In WPF, setting DialogResult on a window opened with ShowDialog closes it and
            // returns this value from ShowDialog.
            window.DialogResult = true;
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="param"></param>
        [Command]
        public void CancelButtonClick(object param)
        {
            var window = param as Window;
            if (window == null)
            {
                return;
            }

            window.DialogResult = false;
        }
    }
}
