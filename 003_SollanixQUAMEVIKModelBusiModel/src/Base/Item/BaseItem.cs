using System.ComponentModel;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Sollanix.QUAMEVIK.Model.Base.Item
{
    /// <summary>
    /// 数据模型项的基类：编号、名称、所有者链和修改标记
    /// </summary>
    public class BaseItem : INotifyPropertyChanged
    {
        private int id;
        private string name;
        private bool hasChange;

        public event PropertyChangedEventHandler PropertyChanged;

        public int ID
        {
            get => id;
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("ID");
            }
        }

        public string Name
        {
            get => name;
            set
            {
                if (string.Equals(name, value, System.StringComparison.Ordinal)) return;
                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// The list, item or document that holds this item; not saved, the owners are set again after loading.
        /// </summary>
        [XmlIgnore]
        public object Owner { get; set; }

        /// <summary>
        /// Set by every property change; a change marks the owners up to the root as changed too.
        /// </summary>
        [XmlIgnore]
        public bool HasChange
        {
            get => hasChange;
            set
            {
                hasChange = value;
                if (value && Owner is BaseItem owner && !owner.HasChange)
                {
                    owner.HasChange = true;
                }
            }
        }

        public void SetOwner(object owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// The end of the owner chain: the document for an item held in one, else the item itself.
        /// </summary>
        public object GetRoot()
        {
            object root = this;
            while (root is BaseItem item && item.Owner != null)
            {
                root = item.Owner;
            }
            return root;
        }

        /// <summary>
        /// 将属性值转换成Xml格式值
        /// </summary>
        public virtual XElement FiledsToXml(XElement x, bool isSaveBySelf)
        {
            x.SetAttributeValue("ID", ID);
            x.SetAttributeValue("Name", Name);
            return x;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            HasChange = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
