/*
 * Holds one feature entry. Each setter marks the item changed and raises PropertyChanged only when
 * the value differs. Value is live when the item sits in a list owned by a StandardElementItem:
 * the getter then reads the Revit parameter named by Expr on every call. It falls back to the
 * stored field when Expr is empty or no such parameter exists. Clone copies through the setters,
 * so a copy's Value receives the source's current reading as a fixed string.
 */
using Autodesk.Revit.DB;
using Sollanix.QUAMEVIK.Model.BusiModel.Data;

namespace Sollanix.QUAMEVIK.Model.Base.Item
{
    /// <summary>
    /// 特征项：名称、取值的参数名（Expr）和取得的值
    /// </summary>
    public class CharacterItem : BaseItem
    {
        private int characterItemId;
        private string expr;
        private bool enable;
        private bool visible;
        private string value;

        public int CharacterItemId
        {
            get => characterItemId;
            set
            {
                if (characterItemId == value) return;
                characterItemId = value;
                OnPropertyChanged("CharacterItemId");
            }
        }

        /// <summary>
        /// Name of the Revit parameter the value is read from.
        /// </summary>
        public string Expr
        {
            get => expr;
            set
            {
                if (string.Equals(expr, value, System.StringComparison.Ordinal)) return;
                expr = value;
                OnPropertyChanged("Expr");
            }
        }

        public bool Enable
        {
            get => enable;
            set
            {
                if (enable == value) return;
                enable = value;
                OnPropertyChanged("Enable");
            }
        }

        public bool Visible
        {
            get => visible;
            set
            {
                if (visible == value) return;
                visible = value;
                OnPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// In an element's list, the value of the element's parameter named by Expr; elsewhere (a summary's copy,
        /// a loaded document) the value last given.
        /// </summary>
        public string Value
        {
            get
            {
                // The owner chain is item, then the CharacterItemList, then the element. Any other
                // chain, or a null owner, uses the stored value.
                if ((Owner as BaseItem)?.Owner is StandardElementItem element && !string.IsNullOrEmpty(Expr))
                {
                    Parameter param = element.GetRevitParamByName(Expr);
                    if (param != null)
                    {
                        // String parameters return their raw text. Other parameters return
                        // AsValueString, the display text formatted with the document's units.
                        return param.StorageType == StorageType.String ? param.AsString() : param.AsValueString();
                    }
                }
                return value;
            }
            set
            {
                // Comparison is ordinal, so a change in letter case still counts as a change.
                if (string.Equals(this.value, value, System.StringComparison.Ordinal)) return;
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        public void Clone(CharacterItem src)
        {
            if (src == null) return;
            // Owner is not copied; the caller sets it.
            CharacterItemId = src.CharacterItemId;
            Name = src.Name;
            Expr = src.Expr;
            Enable = src.Enable;
            Visible = src.Visible;
            Value = src.Value;
        }
    }
}
