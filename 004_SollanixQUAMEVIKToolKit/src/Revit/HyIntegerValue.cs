/*
 * Holds an integer together with a validity flag, so callers can tell an unset value from a set
 * one. A value of zero counts as unset: the Valid getter reports false whenever Value is 0. The
 * copy constructor, SetValue and the + operator only take over a source that reads as valid.
 */
using Autodesk.Revit.DB;
using Autofac;
using System.Runtime.CompilerServices;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
    public class HyIntegerValue
    {
        //Global
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyIntegerValue()
        { }

        /// <summary>
        /// Marks the value valid even for 0, but in that case Valid reads false the first time it
        /// is accessed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyIntegerValue(int value)
        {
            this.Valid = true;
            this.Value = value;
        }

        /// <summary>
        /// A null or invalid source leaves the new object at its defaults of 0 and invalid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyIntegerValue(HyIntegerValue integerValue)
        {
            if (integerValue != null && integerValue.Valid)
            {
                this.Value = integerValue.Value;
                this.Valid = integerValue.Valid;
            }
        }


        // Fields Value
        private bool _isValid = false;
        private int _value = 0;

        // Properties
        public bool Valid
        {
            // Reading Valid clears the stored flag once Value is 0. The flag stays cleared even if
            // Value later becomes nonzero, until Valid is set again.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_isValid)
                {
                    if (this.Value == 0)
                    {
                        _isValid = false;
                    }
                }

                return _isValid;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isValid = value;
            }
        }

        public int Value 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _value = value;
            }
        }

        //Operator
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HyIntegerValue operator + (HyIntegerValue integerValue1, HyIntegerValue integerValue2)
        {
            // If both operands are null the result is null. If only one is null, the result is a
            // copy of the other operand, which keeps its validity only if that operand was valid.
            HyIntegerValue calcValue = null;
            if (integerValue1 != null || integerValue2 != null)
            {
                if (integerValue1 != null)
                {
                    calcValue = new HyIntegerValue(integerValue1);
                }
                else
                {
                    calcValue = new HyIntegerValue(integerValue2);
                }
            }

            // With both operands present the sum is forced valid. For example, 2 + 3 gives Value 5
            // and Valid true, while 3 + -3 gives Value 0, which then reads as invalid.
            if (integerValue1 != null && integerValue2 != null && calcValue != null)
            {
                calcValue.Valid = true;
                calcValue.Value = integerValue1.Value + integerValue2.Value;
            }
            
            return calcValue;
        }

        //Functions
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultCount()
        {
            // The default count is 1, the smallest positive value that still reads as valid.
            this.Value = 1;
            this.Valid = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValue(HyIntegerValue integerValue)
        {
            // A null or invalid source leaves this object unchanged rather than resetting it.
            if (integerValue != null && integerValue.Valid)
            {
                this.Value = integerValue.Value;
                this.Valid = integerValue.Valid;
            }
        }
    }
}
