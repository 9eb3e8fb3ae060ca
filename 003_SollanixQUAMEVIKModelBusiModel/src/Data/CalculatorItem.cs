/*
 * Holds one calculator entry: an id, a numeric value with its unit, an expression string, and
 * group and material names, on top of the name and change notification inherited from BaseItem.
 * Each setter ignores an assignment equal to the current value, and otherwise stores it and calls
 * OnPropertyChanged with the property's name.
 */
using System;
using Sollanix.QUAMEVIK.Model.Base.Item;

namespace Sollanix.QUAMEVIK.Model.BusiModel.Data
{
    public class CalculatorItem : BaseItem
    {
        private int calculatorItemId;
        private string expr;
        private string unit;
        private double value;
        private string groupName;
        private string materialName;

        /// <summary>
        /// The default constructor starts with Value as NaN, the id as -1 and name, unit and
        /// material empty; Expr and GroupName stay null.
        /// </summary>
        public CalculatorItem() : base()
        {
            Name = string.Empty;
            Value = double.NaN;
            CalculatorItemId = -1;
            Unit = string.Empty;
            MaterialName = string.Empty;
        }

        /// <summary>
        /// Unlike the default constructor, this one leaves Unit, Expr and GroupName null.
        /// </summary>
        public CalculatorItem(int calculatorItemId, string name, double value)
        {
            Name = name;
            Value = value;
            CalculatorItemId = calculatorItemId;
            MaterialName = string.Empty;
        }

        public int CalculatorItemId
        {
            get => calculatorItemId;
            set
            {
                if (calculatorItemId == value) return;
                calculatorItemId = value;
                OnPropertyChanged("CalculatorItemId");
            }
        }

        public string Expr
        {
            get => expr;
            set
            {
                // Strings compare ordinally, so a change of case, or null versus empty, counts as
                // a change and raises a notification.
                if (string.Equals(expr, value, StringComparison.Ordinal)) return;
                expr = value;
                OnPropertyChanged("Expr");
            }
        }

        public string GroupName
        {
            get => groupName;
            set
            {
                if (string.Equals(groupName, value, StringComparison.Ordinal)) return;
                groupName = value;
                OnPropertyChanged("GroupName");
            }
        }

        public string Unit
        {
            get => unit;
            set
            {
                if (string.Equals(unit, value, StringComparison.Ordinal)) return;
                unit = value;
                OnPropertyChanged("Unit");
            }
        }

        public double Value
        {
            get => value;
            set
            {
                // NaN never equals itself, so assigning NaN over NaN still passes this check and
                // raises the notification.
                if (this.value == value) return;
                this.value = value;
                OnPropertyChanged("Value");
            }
        }

        public string MaterialName
        {
            get => materialName;
            set
            {
                if (string.Equals(materialName, value, StringComparison.Ordinal)) return;
                materialName = value;
                OnPropertyChanged("MaterialName");
            }
        }
    }

}
