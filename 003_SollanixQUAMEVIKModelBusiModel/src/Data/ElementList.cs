/*
 * Holds StandardElementItem objects in a list kept in ascending ID order so that lookups can use
 * binary search. Add places each item by ID and replaces any item that already has the same ID.
 * AddElement wraps a Revit Element before adding it. GetItem and SetCurrentSelectedItem search the
 * same list by Revit element id. The IList members mostly forward to the inner List, and
 * ReSetOwnerAndInterObject re-links every element item to this list as owner.
 */
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.Model.Base.Item;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Data
{
    public class ElementList : BaseItem, IList
    {
        #region Public Ctor
        /// <summary>
        /// The given owner is stored on the base item, while items added later get this list as
        /// their owner, not owner.
        /// </summary>
        public ElementList(object owner)
            : base()
        {
            Owner = owner;
            fItems = new List<StandardElementItem>();
        }
        #endregion

        #region Public Properties
        public int Count
        {
            get
            {
                return fItems.Count;
            }
        }

        private StandardElementItem currentElementItem;
        public StandardElementItem CurrentElementItem
        {
            get
            {
                return currentElementItem;
            }
        }

        public bool IsFixedSize
        {
            get
            {
                return ((IList)fItems).IsFixedSize;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return ((IList)fItems).IsReadOnly;
            }
        }
                   
        public bool IsSynchronized
        {
            get
            {
                return ((ICollection)fItems).IsSynchronized;
            }
        }

        private List<StandardElementItem> fItems;
        /// <summary>
        /// Setting a different list reference raises a change notification for Items. The new list
        /// is used as is, so it must already be in ID order for Add and the searches to work.
        /// </summary>
        public List<StandardElementItem> Items
        {
            get
            {
                return fItems;
            }
            set
            {
                if (Items == value)
                    return;
                fItems = value;
                OnPropertyChanged("Items");
            }
        }

        public object SyncRoot
        {
            get
            {
                return ((ICollection)fItems).SyncRoot;
            }
        }

        /// <summary>
        /// Excluded from XML serialization, so the contents are written through Items. Setting an
        /// entry goes through the non-generic IList, so a value that is not a StandardElementItem
        /// is rejected with an ArgumentException, and the new entry is not re-sorted.
        /// </summary>
        [XmlIgnore]
        public object this[int index]
        {
            get
            {
                return fItems[index];
            }
            set
            {
                ((IList)fItems)[index] = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the index where value ended up, or -1 when value is null or not a
        /// StandardElementItem. The binary search on ID narrows low and high until they cross, and
        /// high + 1 is then the first slot with a larger ID. For IDs 3, 7, 9 and a new ID 8, middle
        /// 1 (7) moves low to 2 and middle 2 (9) moves high to 1, so the item goes in at index 2.
        /// </summary>
        public int Add(object value)
        {
            int index = -1;
            if(value != null && value is StandardElementItem)
            {
                StandardElementItem element = value as StandardElementItem;
                if (fItems.Count == 0)
                {
                    fItems.Add(element);
                    index = 0;
                }
                else
                {
                    int low = 0;
                    int high = Count - 1;
                    int middle;
                    int tempId = element.ID;

                    while(low <= high)
                    {
                        middle = (low + high) / 2;
                        StandardElementItem item = this[middle] as StandardElementItem;
                        int realId = item.ID;
                        if(tempId < realId)
                        {
                            high = middle - 1;
                        }
                        else if(tempId > realId)
                        {
                            low = middle + 1;
                        }
                        else
                        {
                            // An item with the same ID is replaced in place rather than
                            // duplicated, which keeps IDs unique.
                            try
                            {
                                RemoveAt(middle);
                            }
                            catch
                            {
                                return -1;
                            }
                            Insert(middle, element);
                            return middle;
                        }
                    }
                    index = high + 1;
                    Insert(index, element);
                }
            }
            return index;
        }

        /// <summary>
        /// Returns null for a null or no longer valid Revit element, or when Add rejects the new
        /// item; otherwise it returns the wrapped item, now stored in ID order.
        /// </summary>
        public StandardElementItem AddElement(Element rsElement)
        {
            if (rsElement == null || !rsElement.IsValidObject)
            {
                return null;
            }
            StandardElementItem result = new StandardElementItem(rsElement, this);
            
            result.Owner = this;
            if (Add(result) < 0)
            {
                return null;
            }
            return result;
        }

        public void Clear()
        {
            fItems.Clear();
        }

        public bool Contains(object value)
        {
            return ((IList)fItems).Contains(value);
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)fItems).CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return fItems.GetEnumerator();
        }

        /// <summary>
        /// Binary search that compares itemId with each probed item's ElementId.IntegerValue. It
        /// returns null when nothing matches, and it also stops with null as soon as it probes an
        /// item that is null or has no Revit element or element id.
        /// </summary>
        public StandardElementItem GetItem(int itemId)
        {
            StandardElementItem result = null;
            int low = 0;
            int high = fItems.Count - 1;
            int middle;
            int realId;
            int comparison;
            while (low.CompareTo(high) <= 0)
            {
                middle = (low + high) / 2;
                StandardElementItem item = fItems[middle];
                if(item != null && item.RevitElement != null && item.ElementId != null)
                {
                    realId = item.ElementId.IntegerValue;
                    comparison = itemId.CompareTo(realId);
                    if (comparison == 0)
                    {
                        result = item;
                        break;
                    }
                    else if (comparison < 0)
                    {
                        high = middle - 1;
                    }
                    else
                    {
                        low = middle + 1;
                    }
                }
                else
                {
                    break;
                }
            }

            return result;
        }

        public int IndexOf(object value)
        {
            return ((IList)fItems).IndexOf(value);
        }

        public void Insert(int index, object value)
        {
            ((IList)fItems).Insert(index, value);
        }
        
        /// <summary>
        /// Calls DeleteNotExistTreeStrut on every non-null item from the end backwards. It returns
        /// false if any of them returned false, without stopping at the first failure.
        /// </summary>
        public bool DeleteNotExistTreeStrut()
        {
            bool result = true;
            for (int i = fItems.Count - 1; i >= 0; i--)
            {
                StandardElementItem item = fItems[i];
                if (item != null && !item.DeleteNotExistTreeStrut())
                {
                    result = false;
                }
            }
            return result;
        }

        public void Remove(object value)
        {
            ((IList)fItems).Remove(value);
        }

        /// <summary>
        /// Negative indexes, such as the -1 from IndexOf on a missing value, are ignored; an index
        /// past the end still throws from List.RemoveAt.
        /// </summary>
        public void RemoveAt(int index)
        {

            if (index > -1 )
            {
                fItems.RemoveAt(index);

            }
        }
		
        /// <summary>
        /// Sets this list as owner of each StandardElementItem and lets each item reset its own
        /// links; entries of other BaseItem types are skipped.
        /// </summary>
        public void ReSetOwnerAndInterObject()
        {
            foreach (BaseItem item in fItems)
            {
                if (item is StandardElementItem)
                {
                    StandardElementItem ele = item as StandardElementItem;
                    ele.SetOwner(this);
                    ele.ReSetOwnerAndInterObject();
                }
            }
        }

        /// <summary>
        /// Binary search on RevitElement.Id.IntegerValue that sets CurrentElementItem to the match,
        /// or to null when the search ends without one. If it probes a null or invalid item, it
        /// returns early and leaves the previous CurrentElementItem unchanged. A null elementId
        /// throws when IntegerValue is read.
        /// </summary>
        public void SetCurrentSelectedItem(ElementId elementId)
        {
            int low = 0;
            int high = fItems.Count - 1;
            int middle;
            int tempId = elementId.IntegerValue;
            int realId;
            int comparison;
            while (low.CompareTo(high) <= 0)
            {
                middle = (low + high) / 2;
                StandardElementItem item = fItems[middle];
                if (item != null && item.RevitElement != null && item.RevitElement.IsValidObject)
                {
                    realId = item.RevitElement.Id.IntegerValue;
                    comparison = tempId.CompareTo(realId);
                    if (comparison == 0)
                    {
                        currentElementItem = item;
                        return;
                    }
                    else if (comparison < 0)
                    {
                        high = middle - 1;
                    }
                    else
                    {
                        low = middle + 1;
                    }
                }
                else
                {
                    return;
                }
            }

            currentElementItem = null;

        }
        #endregion

    }


}
