using System;

namespace Sollanix.QUAMEVIK.ToolKit.Revit
{
	/// <summary>
	/// The double value.
	/// This class manages the imperial, metric and unit info for you.
	/// </summary>
	public class HyDoubleValue
	{
		/// <summary>   The accuracy. </summary>
		private int _accuracy;

		/// <summary>   The is valid. </summary>
		private bool _isValid;

		/// <summary>   The unit. </summary>
		private HyDisplayUnitType _unit;

		/// <summary>   The value. </summary>
		private double _value;

		/// <summary>   The value string. </summary>
		private string _valueString;

		/// <summary>
		/// 	Initializes a new instance of the Sollanix.FRSD.ToolKit.HyDoubleValue class. </summary>
		public HyDoubleValue()
		{
			// -1 marks "no fixed accuracy"; Valid stays false until a value is assigned, so a
			// default instance reads as 0 and formats as null.
			_accuracy = -1;
		}

		/// <summary>
		/// 	Initializes a new instance of the Sollanix.FRSD.ToolKit.HyDoubleValue class. </summary>
		/// <param name="value">	The value. </param>
		/// <param name="unit">		The unit. </param>
		public HyDoubleValue(double value, HyDisplayUnitType unit)
		{
			_accuracy = -1;
			Value = value;
			Accuracy = -1;
			Valid = true;
			DisplayUnit = unit;
		}

		/// <summary>
		/// 	Initializes a new instance of the Sollanix.FRSD.ToolKit.HyDoubleValue class. </summary>
		/// <param name="value">		The value. </param>
		/// <param name="valueString">	The value string. </param>
		/// <param name="unit">			The unit. </param>
		public HyDoubleValue(double value, string valueString, HyDisplayUnitType unit)
		{
			_accuracy = -1;
			Value = value;
			Accuracy = -1;
			Valid = true;
			ValueString = valueString;
			DisplayUnit = unit;
		}

		/// <summary>
		/// 	Initializes a new instance of the Sollanix.FRSD.ToolKit.HyDoubleValue class. </summary>
		/// <param name="doubleValue">	The double value. </param>
		public HyDoubleValue(HyDoubleValue doubleValue)
		{
			_accuracy = -1;
			// A null or invalid source leaves this instance invalid with default fields, instead
			// of copying invalid data.
			if ((doubleValue != null) && doubleValue.Valid)
			{
				Value = doubleValue.Value;
				Accuracy = doubleValue.Accuracy;
				Valid = doubleValue.Valid;
				ValueString = doubleValue.ValueString;
				DisplayUnit = doubleValue.DisplayUnit;
			}
		}

		public int Accuracy
		{
			get
			{
				return _accuracy;
			}

			set
			{
				_accuracy = value;
			}
		}

		public HyDisplayUnitType DisplayUnit
		{
			get
			{
				return _unit;
			}

			set
			{
				_unit = value;
			}
		}

		/// <summary>
		/// The double in the display unit
		/// </summary>
		public double Double
		{
			get
			{
				if (!Valid)
				{
					return 0;
				}

				// This returns 0 for an invalid instance, so callers cannot tell an invalid value
				// from a real zero.
				return GetMetricDouble(Value, DisplayUnit, Accuracy);
			}
		}

		public float Float
		{
			get
			{
				if (!Valid)
				{
					return 0;
				}

				return (float)GetMetricDouble(Value, DisplayUnit, Accuracy);
			}
		}

		/// <summary>
		/// The metric double
		/// </summary>
		public double MetricDouble
		{
			get
			{
				if (!Valid)
				{
					return 0;
				}

				return GetMetricDouble(Value, MetricDisplayUnit, Accuracy);
			}
		}

		public float MetricFloat
		{
			get
			{
				if (!Valid)
				{
					return 0;
				}

				return (float)GetMetricDouble(Value, MetricDisplayUnit, Accuracy);
			}
		}

		public string MetricString
		{
			get
			{
				return GetMetricString(Accuracy);
			}
		}

		public string Unit
		{
			get
			{
				return HyBuiltInUnitType.ToString(DisplayUnit);
			}
		}

		public bool Valid
		{
			get
			{
				return _isValid;
			}

			set
			{
				_isValid = value;
			}
		}

		public double Value
		{
			get
			{
				return _value;
			}

			set
			{
				_value = value;
			}
		}

		public string ValueString
		{
			get
			{
				return _valueString;
			}

			set
			{
				_valueString = value;
			}
		}

		/// <summary>
		/// Gets the metric display unit type.
		/// </summary>
		private HyDisplayUnitType MetricDisplayUnit
		{
			get
			{
				// Centimetre and millimetre units fold into their metre base for area and volume
				// too. Units not listed here, imperial ones included, pass through unchanged.
				HyDisplayUnitType unit = DisplayUnit;
				switch (unit)
				{
					case HyDisplayUnitType.METERS:
					case HyDisplayUnitType.CENTIMETERS:
					case HyDisplayUnitType.MILLIMETERS:
						unit = HyDisplayUnitType.METERS;
						break;

					case HyDisplayUnitType.SQUARE_METERS:
					case HyDisplayUnitType.SQUARE_CENTIMETERS:
					case HyDisplayUnitType.SQUARE_MILLIMETERS:
						unit = HyDisplayUnitType.SQUARE_METERS;
						break;

					case HyDisplayUnitType.CUBIC_METERS:
					case HyDisplayUnitType.CUBIC_CENTIMETERS:
					case HyDisplayUnitType.CUBIC_MILLIMETERS:
						unit = HyDisplayUnitType.CUBIC_METERS;
						break;
				}

				return unit;
			}
		}

		/// <summary>
		/// Gets the imperial double.
		/// </summary>
		/// <param name="doubleValue">Value to operate on.</param>
		/// <param name="rsDisplayUnitType">Type of the RS display unit.</param>
		/// <returns>The imperial double.</returns>
		public static double GetImperialDouble(double doubleValue, HyDisplayUnitType rsDisplayUnitType)
		{
			double imperialDisplayValue = doubleValue;
			double scale;
			if (HyBuiltInUnitType.GetToFootScale(rsDisplayUnitType, out scale))
			{
				imperialDisplayValue *= scale;
			}

			return imperialDisplayValue;
		}

		/// <summary>
		/// Gets the unit type display value.
		/// </summary>
		/// <param name="doubleValue">Value to operate on.</param>
		/// <param name="rsDisplayUnitType">Type of the RS display unit.</param>
		/// <param name="accuracy">The display accuracy.</param>
		/// <returns>The metric double.</returns>
		public static double GetMetricDouble(double doubleValue, HyDisplayUnitType rsDisplayUnitType, int accuracy)
		{
			double value = doubleValue;
			double scale;
			// When the unit has no scale, the value is returned unchanged and unrounded, even if
			// an accuracy is given.
			if (HyBuiltInUnitType.GetFootToScale(rsDisplayUnitType, out scale))
			{
				value *= scale;
				// A negative accuracy skips rounding and returns the full scaled value. Math.Round
				// throws for digits above 15, and that case also keeps the unrounded value. For
				// example, 3.28084 with accuracy 2 gives 3.28.
				if (accuracy >= 0)
				{
					bool isValueValid = false;
					double newVal = 0;

					try
					{
						newVal = Math.Round(value, accuracy);
						isValueValid = true;
					}
					catch
					{
						isValueValid = false;
					}

					if (isValueValid)
					{
						value = newVal;
					}
				}
			}

			return value;
		}

		/// <summary>
		/// Gets the metric float.
		/// </summary>
		/// <param name="doubleValue">Value to operate on.</param>
		/// <param name="rsDisplayUnitType">Type of the RS display unit.</param>
		/// <param name="accuracy">The display accuracy.</param>
		/// <returns>The metric float.</returns>
		private static float GetMetricFloat(double doubleValue, HyDisplayUnitType rsDisplayUnitType, int accuracy)
		{
			return (float)GetMetricDouble(doubleValue, rsDisplayUnitType, accuracy);
		}

		/// <summary>
		/// Determines if two double values are nearly equal based on a tolerance
		/// </summary>
		/// <param name="value1">First value</param>
		/// <param name="value2">Second value</param>
		/// <param name="tolerance">Tolerance</param>
		/// <returns>Indicates if the two values are nearly equal based on the tolerance</returns>
		public static bool IsEqual(double value1, double value2, double tolerance)
		{
			// The comparison is strict, so a difference exactly equal to the tolerance counts as
			// not equal.
			return Math.Abs(value1 - value2) < tolerance;
		}

		/// <summary>
		/// Determines if two double values are nearly equal based on a tolerance of 1e-6 
		/// </summary>
		/// <param name="value1">First value</param>
		/// <param name="value2">Second</param>
		/// <returns>Indicates if the two values are nearly equal based on the tolerance</returns>
		public static bool IsEqual(double value1, double value2)
		{
			const double tolerance = 1e-06;
			return IsEqual(value1, value2, tolerance);
		}

		/// <summary>
		/// Adds two doubles together and returns a new double.
		/// </summary>
		/// <param name="doubleValue1">The double value 1 value.</param>
		/// <param name="doubleValue2">The double value 2 value.</param>
		/// <returns>A new double.</returns>
		public static HyDoubleValue operator +(HyDoubleValue doubleValue1, HyDoubleValue doubleValue2)
		{
			HyDoubleValue doubleValue = null;

			// The copy comes from whichever operand is not null. The copy constructor leaves Valid
			// false for an invalid source, which the fallbacks below rely on.
			if ((doubleValue1 != null) || (doubleValue2 != null))
			{
				if (doubleValue1 != null)
				{
					doubleValue = new HyDoubleValue(doubleValue1);
				}
				else
				{
					doubleValue = new HyDoubleValue(doubleValue2);
				}
			}

			// If either operand is null, the result is a copy of the other and its ValueString is
			// not regenerated.
			if ((doubleValue1 != null) && (doubleValue2 != null) && (doubleValue != null))
			{
				doubleValue.Valid = true;

				// Values with different display units are not converted or added; the result keeps
				// the first operand's value and unit.
				if (doubleValue1.Valid && doubleValue2.Valid)
				{
					if (doubleValue1.DisplayUnit == doubleValue2.DisplayUnit)
					{
						doubleValue.Value = doubleValue1.Value + doubleValue2.Value;
					}
				}
				else if (doubleValue1.Valid)
				{
					doubleValue.Value = doubleValue1.Value;
					doubleValue.DisplayUnit = doubleValue1.DisplayUnit;
				}
				else if (doubleValue2.Valid)
				{
					doubleValue.Value = doubleValue2.Value;
					doubleValue.DisplayUnit = doubleValue2.DisplayUnit;
				}
				else
				{
					doubleValue.Valid = false;
					doubleValue.Value = 0;
				}

				// ValueString is rebuilt from the metric unit at the stored accuracy; it is null
				// when the result is invalid.
				doubleValue.ValueString = doubleValue.MetricString;
			}

			return doubleValue;
		}

		public static bool operator ==(HyDoubleValue doubleValue1, HyDoubleValue doubleValue2)
		{
			// This uses object.Equals(object, object), which handles null and then calls the
			// override, so null == null is true.
			return Equals(doubleValue1, doubleValue2);
		}

		public static bool operator !=(HyDoubleValue doubleValue1, HyDoubleValue doubleValue2)
		{
			return !Equals(doubleValue1, doubleValue2);
		}

		/// <summary>
		/// 	Subtracts two doubles together and returns a new double.
		/// </summary>
		/// <param name="doubleValue1">The double value 1 value.</param>
		/// <param name="doubleValue2">The double value 2 value.</param>
		/// <returns>
		/// A new double.
		/// </returns>
		public static HyDoubleValue operator -(HyDoubleValue doubleValue1, HyDoubleValue doubleValue2)
		{
			HyDoubleValue doubleValue = null;

			// The result is null whenever the first operand is null or invalid, even if the second
			// is valid.
			if ((doubleValue1 != null) && doubleValue1.Valid)
			{
				doubleValue = new HyDoubleValue(doubleValue1);
			}

			if ((doubleValue1 != null) && (doubleValue2 != null) && (doubleValue != null))
			{
				// An invalid second operand or a unit mismatch leaves the copy of the first
				// operand unchanged.
				if (doubleValue1.Valid &&
					doubleValue2.Valid &&
					(doubleValue1.DisplayUnit == doubleValue2.DisplayUnit))
				{
					doubleValue.Value = doubleValue1.Value - doubleValue2.Value;
				}

				doubleValue.ValueString = doubleValue.MetricString;
			}

			return doubleValue;
		}

		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object" /> is
		/// equal to the current <see cref="T:System.Object" />.
		/// </summary>
		/// <param name="obj">
		/// The <see cref="T:System.Object" /> to compare with the current
		/// <see cref="T:System.Object" />.
		/// </param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object" /> is equal to the current
		/// <see cref="T:System.Object" />; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			bool equal = false;
			if (obj != null)
			{
				if (ReferenceEquals(this, obj))
				{
					equal = true;
				}
				else if (obj is HyDoubleValue)
				{
					HyDoubleValue doubleValue = obj as HyDoubleValue;
					if (doubleValue != null)
					{
						// Two invalid instances are never equal, so an invalid value is not equal
						// even to another invalid one unless both are the same reference.
						// ValueString has to match exactly, so equal numbers with differently
						// formatted strings compare unequal.
						if (this.Valid && doubleValue.Valid &&
							(Math.Abs(this.Value - doubleValue.Value) < 1e-12) &&
							string.Equals(ValueString, doubleValue.ValueString) &&
							(DisplayUnit == doubleValue.DisplayUnit))
						{
							equal = true;
						}
					}
				}
			}

			return equal;
		}

		/// <summary>
		/// Gets the default quantity string.
		/// </summary>
		/// <returns>The formatted string.</returns>
		public string GetDefaultQuantityString()
		{
			return GetQuantityString(3);
		}

		/// <summary>
		/// Serves as a hash function for this value.
		/// </summary>
		/// <returns>The hash code of the value.</returns>
		public override int GetHashCode()
		{
			// Hashing only Value while Equals allows a difference up to 1e-12 means nearly equal
			// values can have different hash codes.
			return this.Value.GetHashCode();
		}

		/// <summary>
		/// Gets the metric string.
		/// </summary>
		/// <param name="accuracy">The accuracy.</param>
		/// <returns>The quantity string.</returns>
		public string GetMetricString(int accuracy)
		{
			return GetQuantityString(accuracy, MetricDisplayUnit);
		}

		/// <summary>
		/// The quantity string.
		/// </summary>
		/// <param name="accuracy">The accuracy.</param>
		/// <returns>The quantity string.</returns>
		public string GetQuantityString(int accuracy)
		{
			return GetQuantityString(accuracy, DisplayUnit);
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="doubleValue">Double value to operate on.</param>
		public void SetValue(HyDoubleValue doubleValue)
		{
			// A null or invalid source is ignored and the current contents are kept.
			if ((doubleValue != null) && doubleValue.Valid)
			{
				Value = doubleValue.Value;
				Accuracy = doubleValue.Accuracy;
				Valid = doubleValue.Valid;
				ValueString = doubleValue.ValueString;
				DisplayUnit = doubleValue.DisplayUnit;
			}
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="integerValue">The integer value.</param>
		public void SetValue(HyIntegerValue integerValue)
		{
			if ((integerValue != null) && integerValue.Valid)
			{
				// An integer source always becomes COUNT with no fixed accuracy, whatever unit
				// this instance had before.
				Value = integerValue.Value;
				Accuracy = -1;
				Valid = integerValue.Valid;
				ValueString = integerValue.ToString();
				DisplayUnit = HyDisplayUnitType.COUNT;
			}
		}

		/// <summary>
		/// To the metric double.
		/// </summary>
		/// <returns>The double as a metric value.</returns>
		public double ToMetricDouble()
		{
			// This conversion ignores Valid and Accuracy, so the result is never rounded.
			double metricValue = Value;
			double scale;
			if (HyBuiltInUnitType.GetFootToMetricScale(DisplayUnit, out scale))
			{
				metricValue *= scale;
			}

			return metricValue;
		}


		/// <summary>
		/// The quantity string.
		/// </summary>
		/// <param name="accuracy">The accuracy.</param>
		/// <param name="rsDisplayUnitType">Type of the RS display unit.</param>
		/// <returns>The quantity string.</returns>
		private string GetQuantityString(int accuracy, HyDisplayUnitType rsDisplayUnitType)
		{
			string quantityValueString = null;

			if (Valid)
			{
				int reqAccuracy = Accuracy;
				// Accuracy -1 means no fixed precision, so the caller's accuracy is used only
				// then; a stored Accuracy of 0 or more always overrides the argument.
				if (reqAccuracy == -1)
				{
					reqAccuracy = accuracy;
				}

				// ToString uses the current culture, so the decimal separator follows the user's
				// locale.
				quantityValueString = GetMetricDouble(Value, rsDisplayUnitType, reqAccuracy).ToString();
			}

			return quantityValueString;
		}
	}
}
