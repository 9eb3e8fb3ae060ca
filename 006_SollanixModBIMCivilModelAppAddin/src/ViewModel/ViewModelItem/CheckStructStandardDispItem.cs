/*
 * Presents one stored clash pair as a bindable grid row. The wall or column and the slab are shown
 * by id and name, and the column or wall kind is read from the element. Selection is passed
 * straight through to the wrapped data. Both ids are read once in the constructor and cached as
 * strings.
 */
using System.Reflection;
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.ToolKit.MVVM;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{
    public class CheckStructStandardDispItem : DevBaseViewModel
    {
        private string columnElementId;

        private CheckStructStandardData fItemData;

        private string slabElementId;

        private string index;

        /// <summary>
        ///     构造
        /// </summary>
        /// <param name="aData"></param>
        public CheckStructStandardDispItem(CheckStructStandardData aData)
        {
            fItemData = aData;
            // The constructor reads both elements, so ColumnElement and SlabElement, each with its
            // RsElement, must be set before wrapping.
            columnElementId = fItemData.ColumnElement.RsElement.Id.ToString();
            slabElementId = fItemData.SlabElement.RsElement.Id.ToString();
        }

        /// <summary>
        ///     碰撞里的墙体或柱的Id
        /// </summary>
        public string ColumnElementId
        {
            get
            {
                // The element is read again only when the cached id is null or empty.
                if (string.IsNullOrEmpty(columnElementId)) columnElementId = fItemData.ColumnElement.RsElement.Id.ToString();
                return columnElementId;
            }
        }

        /// <summary>
        ///     是否结构柱元素
        /// </summary>
        public bool IsColumn
        {
            get
            {
                // The element's category id is cast to BuiltInCategory, and both the structural
                // and the architectural column categories count as columns.
                var category = (BuiltInCategory) fItemData.ColumnElement.RsElement.Category.Id.IntegerValue;
                return category == BuiltInCategory.OST_StructuralColumns ||
                       category == BuiltInCategory.OST_Columns;
            }
        }

        /// <summary>
        ///     是否墙体元素
        /// </summary>
        public bool IsWall => fItemData.ColumnElement.RsElement as Wall != null;

        /// <summary>
        ///     项目所在索引
        /// </summary>
        public string ItemIndex
        {
            get => index;
            set
            {
                if (string.Equals(index, value))
                {
                    return;
                }

                index = value;
                RaisePropertyChanged("ItemIndex");
            }
        }

        /// <summary>
        ///     定位按钮的图标路径
        /// </summary>
        public string LocateIconPath => @"pack://application:,,,/" + Assembly.GetExecutingAssembly().GetName().Name +
                                        ";component/Resource/Icon/Click.png";

        /// <summary>
        ///     控制选择状态的总开关
        /// </summary>
        public bool Selected
        {
            get => fItemData.Selected;
            set
            {
                // The value lives on the wrapped data, not on this row, so every row built over
                // the same data shares it.
                if (Selected != value)
                {
                    fItemData.Selected = value;
                    RaisePropertiesChanged("Selected");
                    RaisePropertyChanged("Selected");
                }
            }
        }

        /// <summary>
        ///     碰撞里的楼板的Id
        /// </summary>
        public string SlabElementId
        {
            get
            {
                if (string.IsNullOrEmpty(slabElementId)) slabElementId = fItemData.SlabElement.RsElement.Id.ToString();
                return slabElementId;
            }
        }

        /// <summary>
        ///     碰撞里的楼板的名字
        /// </summary>
        public string BeCollisionElementname => fItemData.SlabElement.RsElement.Name;

        /// <summary>
        ///     碰撞里的墙体或柱的名字
        /// </summary>
        public string CollisionElementname => fItemData.ColumnElement.RsElement.Name;

        /// <summary>
        ///     获取对应的Data实体
        /// </summary>
        /// <returns>返回对应的Data实体</returns>
        public CheckStructStandardData GetItemData()
        {
            // Returns the same instance passed to the constructor, including any selection changes
            // made through this row.
            return fItemData;
        }
    }
}
