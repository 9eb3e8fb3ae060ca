/*
 * Pairs the two model-check items of one detected clash, a wall or column element and a slab
 * element, with a selection flag. CheckStructStandardDispItem wraps an instance for display and
 * writes its Selected value straight through.
 */
using Sollanix.ModBIM.CivilModel.ModelFixing;

namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{
    public class CheckStructStandardData
    {
        private ModelCheckItem columnElement;

        /// <summary>
        /// Defaults to false until a display row sets it.
        /// </summary>
        private bool selected;

        private ModelCheckItem slabElement;

        /// <summary>
        ///     被碰撞的墙体或柱的规则元素
        /// </summary>
        public ModelCheckItem ColumnElement
        {
            get => columnElement;
            set => columnElement = value;
        }

        /// <summary>
        ///     是否被选中
        /// </summary>
        public bool Selected
        {
            get => selected;
            set => selected = value;
        }

        /// <summary>
        ///     碰撞里的楼板的规则元素
        /// </summary>
        public ModelCheckItem SlabElement
        {
            get => slabElement;
            set => slabElement = value;
        }
    }
}
