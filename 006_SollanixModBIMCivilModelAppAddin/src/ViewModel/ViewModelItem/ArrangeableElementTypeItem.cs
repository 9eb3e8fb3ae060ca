/*
 * Holds one element type name with a selection flag, which starts selected, for binding in a list.
 * Both properties notify bindings only when their value actually changes.
 */
using System.Linq.Expressions;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.MVVM;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{
    public class ArrangeableElementTypeItem : DevBaseViewModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="typeName">构件名称</param>
        public ArrangeableElementTypeItem(string typeName)
        {
            // New items start selected, so each type is included until the user clears its flag.
            ElementTypeName = typeName;
            IsSelected = true;
        }

        /// <summary>
        /// 构件名称
        /// </summary>
        private string _ElementTypeName;

        public string ElementTypeName
        {
            get
            {
                return _ElementTypeName;
            }
            set
            {
                // The static string.Equals is ordinal and null-safe, so assigning the same text
                // twice raises no notification.
                if (!string.Equals(_ElementTypeName, value))
                {
                    _ElementTypeName = value;
                    RaisePropertyChanged("ElementTypeName");
                }
            }
        }

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                // Unlike the name, the flag is kept in the base class's expression-keyed property
                // store rather than in a backing field.
                return GetProperty(() => IsSelected);
            }
            set
            {
                if (IsSelected != value)
                {
                    SetProperty(() => IsSelected, value);
                    RaisePropertyChanged("IsSelected");
                }
            }
        }
    }
}
