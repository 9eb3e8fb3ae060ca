/*
 * Holds feature items and makes itself the owner of every item it copies in. That ownership is
 * what lets an item's Value read live from the element that owns this list.
 */
namespace Sollanix.QUAMEVIK.Model.Base.Item
{
    /// <summary>
    /// 特征项列表；两个列表的特征名称与值逐项相同即视为相等
    /// </summary>
    public class CharacterItemList : BaseItemList
    {
        public CharacterItemList()
        {
        }

        public CharacterItemList(BaseItem owner)
        {
            Owner = owner;
        }

        public int Add(CharacterItem item)
        {
            return base.Add(item);
        }

        public void Clone(CharacterItemList src)
        {
            // Clearing first makes the result match the source exactly. A null source leaves the
            // list empty.
            Clear();
            if (src == null) return;
            // Every entry is cast to CharacterItem, so any other object in the list throws.
            foreach (CharacterItem srcItem in src)
            {
                var item = new CharacterItem();
                item.Clone(srcItem);
                item.SetOwner(this);
                Add(item);
            }
        }

        public bool Equals(CharacterItemList other)
        {
            if (other == null || other.Count != Count) return false;
            for (int i = 0; i < Count; i++)
            {
                var mine = (CharacterItem)this[i];
                var theirs = (CharacterItem)other[i];
                // Compares item by item in order, so the same items in a different order are
                // unequal. Value is read through its getter, so live values are compared.
                if (mine.Name != theirs.Name || mine.Value != theirs.Value) return false;
            }
            return true;
        }

        /// <summary>
        /// The value of the first item of that name, or an empty string.
        /// </summary>
        public string GetParamValueByName(string name)
        {
            foreach (CharacterItem item in this)
            {
                // Returns the first match only. A null Value comes back as empty, the same as a
                // missing name.
                if (item.Name == name) return item.Value ?? string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Owner is not saved, so after loading this links each item back to the list before any
        /// live Value read.
        /// </summary>
        public void ReSetOwnerAndInterObject()
        {
            foreach (CharacterItem item in this)
            {
                item.SetOwner(this);
            }
        }
    }
}
